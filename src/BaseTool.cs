/*
 * Drives a sidebar tool icon that can be clicked or dragged out of a paging PageView. Start caches
 * the image's default pose and sprites and hooks UGUIDrag callbacks. Pointer drags are split by
 * angle: mostly upward motion is left to UGUIDrag to pick the tool up, and other motion is
 * forwarded to PageView for paging. While picked up, the icon swaps to the pickup sprite, fades
 * its shadow, plays start and looping drag sounds and a one-time VO, clamps its position and flips
 * near screen edges; drag end stops the loop, and tween-over restores the sprites. _isDown and
 * _isDragTool are shared by these handlers, and _isDragTool also makes the icon ignore raycasts.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

public class BaseTool : MonoBehaviour,IPointerClickHandler,IBeginDragHandler, IDragHandler, IEndDragHandler, ICanvasRaycastFilter
{
	[Header("Tool")]
	public Image _imageDefault;
	public Image _imageShadow;
	public Sprite _spritePickup;

	public bool _isKeepStatus;
	
	protected Sprite _spriteDefault;
	
	[Header("Bottle")]
	public Image _bottleImageDefault;
	public Image _bottleImageShadow;
	public Sprite _bottleSpriteSelected;
	
	protected Sprite _bottleSpriteDefault;
	
	[Header("Click Anim")]
	public bool _isClickAnimEnabled=true;
	
	public float _jumpHeight = 25f;
	
	public float _rotateAngle = 15f;
	
	[Header("Edge Flip")]
	public bool _isCanEdgeFlip;
	public float _edgeDistance = 20f;
	
	[Header("Drag Area Restrict")]
	public bool _isRestrict;
	
	public Rect _dragArea = new Rect(-3.84f,-3f,7.68f,8f);
	
	[SerializeField]
	protected UnityEvent _onToolPreStart = new UnityEvent();
	
	public UnityEvent OnToolPreStart { get{return _onToolPreStart; } }
	
	[SerializeField]
	protected UnityEvent _onToolStart = new UnityEvent();
	
	public UnityEvent OnToolStart { get{return _onToolStart; } }
	
	[SerializeField]
	protected UnityEvent _onToolEnd = new UnityEvent();
	
	public UnityEvent OnToolEnd { get{return _onToolEnd; } }
	
	[SerializeField]
	protected UnityEvent _onToolClick = new UnityEvent();
	
	public UnityEvent OnToolClick { get{return _onToolClick; } }
	
	[Header("Sound AudioClip")]
	public AudioClip _soundClick;
	public AudioClip _soundStartDrag;
	public AudioClip _soundDragging;
	public AudioClip _soundEndDrag;
	
	public bool _setSoundPath;
	public string _soundPathClick;
	public string _soundPathStartDrag;
	public string _soundPathDragging;
	public string _soundPathEndDrag;
	
	public bool _autoPlaySoundEffect = true;
	
	[Header("VO AudioClip")]
	public bool _hasVO;
	
	protected bool _hasPlayVOTouchBegin;
	public AudioClip _voTouchBegin;
	
	protected bool _hasPlayVODone;
	public AudioClip _voDone;
	
	[Header("Tips")]
	public bool _hasTip;
	public GameObject _tipDragDestroy;
	public GameObject _tipDragging;
	
	protected Vector3 _cacheScale = Vector3.zero;
	protected Vector3 _cacheDefaultPostion = Vector3.zero;
	protected Vector3 _cacheDefaultRotation = Vector3.zero;
	
	protected UGUIDrag _drag;
	public UGUIDrag Drag { get{return _drag;} }
	
	protected UnityEngine.UI.PageView _pageView;
	
	protected string _draggingSoundId;
	
	public static BaseTool _currentTool = null;
	
	
	protected UnityEngine.UI.Image _imageLock;
	public UnityEngine.UI.Image ImageLock
	{
		set{ _imageLock = value; }
		get{ return _imageLock; }
	}
	
	private BaseTool _groupTool;
	public BaseTool GroupTool
	{
		set{ _groupTool = value;}
		get{ return _groupTool;}
	}

	/// <summary>
	/// One-shot flag: the next drag end skips its end sound and clears the flag, but only when
	/// _autoPlaySoundEffect is on.
	/// </summary>
	private bool _isSkipEndDragSoundOnce;
	public bool IsSkipEndDragSoundOnce
	{
		set{ _isSkipEndDragSoundOnce = value;}
		get{ return _isSkipEndDragSoundOnce;}
	}
	
	/// <summary>
	/// The cached position, scale and rotation are the rest pose that PlayJumpAnim, PlayRotateAnim
	/// and ResetAnim return to.
	/// </summary>
	protected virtual void Start()
	{
		if(_imageDefault)
		{
			_cacheDefaultPostion = _imageDefault.rectTransform.anchoredPosition;
			_cacheScale = _imageDefault.transform.localScale;
			_cacheDefaultRotation = _imageDefault.transform.localEulerAngles;
			
			_spriteDefault = _imageDefault.sprite;
		}
		
		if(_bottleImageDefault)
		{
			_bottleSpriteDefault = _bottleImageDefault.sprite;
		}
		
		_pageView = GetComponentInParent<UnityEngine.UI.PageView>();
		_drag = GetComponent<UGUIDrag>();
		if(_drag)
		{
			_drag.DragValidCheckEvent += DragValidCheck;
			_drag.OnBeginDragAction += OnDragToolBegin;
			_drag.OnDragAction += OnDragTool;
			_drag.OnEndDragAction += OnDragToolEnd;
			_drag.OnTweenOverAction += OnDragToolTweenOver;
		}
	}
	
	protected virtual bool DragValidCheck(PointerEventData eventData)
	{
		//Get angle between two points
		float angle = Mathf.Atan2((eventData.pressPosition.y - eventData.position.y),(eventData.pressPosition.x - eventData.position.x)) * -180 / Mathf.PI;
		
		// Valid only while this frame moves up and the overall direction lies within 60 degrees of
		// vertical; UGUIDrag receives this through DragValidCheckEvent.
		if(eventData.delta.y > 0.0f && angle > 30 &&  angle < 150)
		{
			return true;
		}
		
		return false;
	}
	
	public virtual void InitStatus()
	{
		
	}
	
	/// <summary>
	/// Restores the bottle sprite only when a selected sprite is configured.
	/// </summary>
	public virtual void ResetStatus()
	{
		if(_bottleSpriteSelected)
		{
			_bottleImageDefault.sprite = _bottleSpriteDefault;
		}
	}
	
	protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
	{
		// OnToolPreStart fires before any visual or sound change, and OnToolStart fires after all
		// of them.
		_onToolPreStart.Invoke();
		
		if(_tipDragDestroy)
		{
			// The tip is destroyed outright, so it disappears on the first drag for good.
			Destroy(_tipDragDestroy);
		}
		
		if(_tipDragging)
		{
			_tipDragging.SetActive(true);
		}

		if(_spritePickup)
		{
			_imageDefault.sprite = _spritePickup;
			_imageDefault.SetNativeSize();
		}
		
		if(_imageShadow)
		{
			_imageShadow.DOKill(false);
			_imageShadow.DOFade(0.0f,0.1f);
		}

		if(_bottleSpriteSelected && _bottleImageDefault.sprite != _bottleSpriteSelected)
		{
			_bottleImageDefault.sprite = _bottleSpriteSelected;
		}
		
		_isDragTool = true;
		
		if(_autoPlaySoundEffect)
		{
			if(_soundStartDrag)
			{
				AudioManager.Instance.PlaySoundEffect(_soundStartDrag);
			}
			else if(!string.IsNullOrEmpty(_soundPathStartDrag))
			{
				AudioManager.Instance.PlaySoundEffect(_soundPathStartDrag);
			}

			if(_soundDragging)
			{
				// The looping sound's id is kept so StopDraggingSound can stop it at drag end.
				_draggingSoundId = AudioManager.Instance.PlayMusic(_soundDragging, 1.0f, true, false);
			}
			else if(!string.IsNullOrEmpty(_soundPathDragging))
			{
				_draggingSoundId = AudioManager.Instance.PlayMusic(_soundPathDragging, 1.0f, true, false);   
			}
		}
		
		// The touch VO plays once per component, since the flag is set right after it plays.
		if(_voTouchBegin && !_hasPlayVOTouchBegin)
		{
			AudioManager.Instance.PlaySoundEffect(_voTouchBegin);
			
			_hasPlayVOTouchBegin = true;
		}
		
		_onToolStart.Invoke();
	}
	
	protected virtual void OnDragTool(UGUIDrag drag, PointerEventData eventData)
	{
		//reset drag position if boundary restriction
		DragAreaRestrict();
		
		FlipTool();
	}
	
	protected virtual void DragAreaRestrict()
	{
		if(_isRestrict && _isDragTool)
		{
			// Clamps the dragged world position into _dragArea; with the default rect x stays
			// within -3.84..3.84 and y within -3..5, so (5,-4) becomes (3.84,-3).
			Vector3 dragPos = _drag.dragTargetWorldPos;
			if(dragPos.x < _dragArea.xMin)
			{
				dragPos.x = _dragArea.xMin;
			}
			else if(dragPos.x > _dragArea.xMax)
			{
				dragPos.x = _dragArea.xMax;
			}

			if(dragPos.y < _dragArea.yMin)
			{
				dragPos.y = _dragArea.yMin;
			}
			else if(dragPos.y > _dragArea.yMax)
			{
				dragPos.y = _dragArea.yMax;
			}
			
			_drag.dragTargetWorldPos = dragPos;
		}
	}
	
	protected virtual void FlipTool()
	{
		if(_isCanEdgeFlip)
		{
			
			// Screen-pixel test: within _edgeDistance of the left edge the image is mirrored, near
			// the right edge it is restored, and in between it keeps its last facing.
			if(Input.mousePosition.x < _edgeDistance)
			{
				_imageDefault.transform.localScale = new Vector3(-_cacheScale.x, _cacheScale.y, _cacheScale.z);
			}
			else if(Input.mousePosition.x > Screen.width - _edgeDistance)
			{
				_imageDefault.transform.localScale = _cacheScale;
			}
		}
	}
	
	protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
	{
		if(_tipDragging)
		{
			_tipDragging.SetActive(false);
		}
		
		// Stays true after release until OnDragToolTweenOver clears it, so the icon ignores
		// raycasts while it tweens back.
		_isDragTool = true;
		
		if(_pageView)
		{
			// Snaps the sidebar back to its current page so a partial page scroll does not stay.
			_pageView.GotoPage(_pageView.currentPage,true);
		}

		if(_autoPlaySoundEffect)
		{
		    if (!IsSkipEndDragSoundOnce) 
            {
                if(_soundEndDrag)
			    {
				    AudioManager.Instance.PlaySoundEffect(_soundEndDrag);
			    }
			    else if(!string.IsNullOrEmpty(_soundPathEndDrag))
			    {
				    AudioManager.Instance.PlaySoundEffect(_soundPathEndDrag);
			    }
		    }
		    else
		    {
				IsSkipEndDragSoundOnce = false;
			}
			
			StopDraggingSound();
		}
		
		if(_voDone && !_hasPlayVODone)
		{
			AudioManager.Instance.PlaySoundEffect(_voDone);
			
			_hasPlayVODone = true;
		}
		_onToolEnd.Invoke();
	}
	
	public void StopDraggingSound()
	{
		// Clearing the id makes repeat calls do nothing.
		if(!String.IsNullOrEmpty(_draggingSoundId))
		{
			AudioManager.Instance.StopMusicByGUID(_draggingSoundId);
			_draggingSoundId = null;
		}
	}
	
	protected virtual void OnDragToolTweenOver(UGUIDrag drag)
	{
		if(_spritePickup)
		{
			_imageDefault.sprite = _spriteDefault;
			_imageDefault.SetNativeSize();
		}
		
		if(_imageShadow)
		{
			_imageShadow.DOFade(1.0f,0.5f);
		}
		
		if(_bottleSpriteSelected)
		{
			_bottleImageDefault.sprite = _bottleSpriteDefault;
		}
		
		_isDragTool = false;
	}
	
	public virtual void OnPointerClick(PointerEventData eventData)
	{
		
		// A locked kit swallows the click: it is unlocked and nothing else runs.
		if(null != _drag && null != _drag.GetComponent<LockItemKit>() && _drag.GetComponent<LockItemKit>().IsLock())
		{
			_drag.GetComponent<LockItemKit>().Unlock();
			return;
		}
		
		// Counts as a click when not dragging, or when the last frame moved under 1.1 and the
		// pointer ended under 12 pixels from the press, e.g. (0,0) to (5,5) is about 7.1.
		if(!eventData.dragging || (eventData.delta.magnitude < 1.1f && Vector2.Distance(eventData.pressPosition, eventData.position) < 12))
		{
			//drag enabled
			if(_drag && _drag.enabled && _isClickAnimEnabled)
			{
				PlayJumpAnim();
			}
			
			if(_soundClick)
			{
				AudioManager.Instance.PlaySoundEffect(_soundClick);
			}
			else if(!string.IsNullOrEmpty(_soundPathClick))
			{
				AudioManager.Instance.PlaySoundEffect(_soundPathClick);
			}
			
			OnClickTool();
		}
		
		if(_pageView)
		{
			// Lets the PageView finish any scroll the click may have interrupted.
			_pageView.OnEndDrag(eventData);
		}
		
		if(_bottleSpriteSelected)
		{
			_bottleImageDefault.sprite = _bottleSpriteSelected;
		}
	}
	
	protected virtual void OnClickTool()
	{
		_onToolClick.Invoke();
	}
	protected bool _isDown;
	protected bool _isDragTool;
	
	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		// Ignores a second begin until OnEndDrag or SetDragEnabled(false) clears _isDown.
		if(_isDown)
		{
			return;
		}
		
		_isDown = true;
		
		if(_pageView)
		{
			_pageView.OnBeginDrag(eventData);
		}
	}
	
	public virtual void OnDrag(PointerEventData eventData)
	{
		if(!_isDown)
		{
			return;
		}
		
		_isDragTool = false;
		
		if(!_drag)
		{
			
			if(_pageView)
			{
				_pageView.OnDrag(eventData);
			}
			return;
		}
		
		// The same upward test as DragValidCheck; upward motion belongs to the tool, so PageView
		// is not fed and the method returns.
		float angle = Mathf.Atan2((eventData.pressPosition.y - eventData.position.y),(eventData.pressPosition.x - eventData.position.x)) * -180 / Mathf.PI;
		if(eventData.delta.y > 0.0f && angle > 30 &&  angle < 150 )
		{
			return;
		}
		
		// Sideways motion pages the sidebar only while UGUIDrag has not picked the tool up.
		if(!_drag.isDragging && _pageView)
		{
			_pageView.OnDrag(eventData);
		}
		
		_isDragTool = _drag.isDragging;
	}
	
	public virtual void OnEndDrag(PointerEventData eventData)
	{
		if(_pageView)
		{
			if(_isDragTool)
			{
				// After a tool drag the sidebar snaps back; otherwise PageView completes its own
				// scroll.
				_pageView.GotoPage(_pageView.currentPage,true);
			}
			else
			{
				_pageView.OnEndDrag(eventData);
			}
			
			_isDown = false;
		}
	}
	
	public virtual void PlayJumpAnim()
	{
		
		if(_drag)
		{
			// Disabling this component and the drag stops the EventSystem from sending it clicks
			// or drags until the 0.4 second bounce ends.
			_drag.enabled = false;
		}
		
		enabled = false;
		
		float cacheY = _cacheDefaultPostion.y;
		
		Sequence sequence = DOTween.Sequence();
		// Four 0.1 second steps: up by _jumpHeight, back, up by half of it, back; with 25 the
		// peaks are +25 and +12.5.
		sequence.Append(_imageDefault.rectTransform.DOLocalMoveY(cacheY + _jumpHeight,0.1f))
			.Append(_imageDefault.rectTransform.DOLocalMoveY(cacheY,0.1f))
			.Append(_imageDefault.rectTransform.DOLocalMoveY(cacheY + _jumpHeight / 2.0f,0.1f))
			.Append(_imageDefault.rectTransform.DOLocalMoveY(cacheY,0.1f))
			.OnComplete(()=> 
			            {
			
			if(_drag)
			{
				_drag.enabled = true;
			}
			
			enabled = true;
		}).Play();
		
		if(_imageShadow)
		{
			Sequence shadow = DOTween.Sequence();
			// The shadow dims and returns in step with the two bounces.
			shadow.Append(_imageShadow.DOFade(0.2f, 0.1f))
				.Append(_imageShadow.DOFade(1.0f, 0.1f))
					.Append(_imageShadow.DOFade(0.2f, 0.1f))
					.Append(_imageShadow.DOFade(1.0f, 0.1f))
						.Play();
		}
	}
	
	public virtual void PlayRotateAnim()
	{
		if(null == _imageDefault)
		{
			return;
		}
		
		// Kills running tweens so the lift and sway do not fight earlier ones.
		_imageDefault.rectTransform.DOKill(false);
		
		_imageDefault.rectTransform.DOAnchorPosY(_cacheDefaultPostion.y + _jumpHeight,0.5f);
		
		_imageDefault.rectTransform.DOLocalRotate(new Vector3(0,0,_rotateAngle),0.25f).OnComplete(delegate(){
			
			// After tilting to +_rotateAngle, it swings to -_rotateAngle and back forever until
			// ResetAnim kills it.
			_imageDefault.rectTransform.DOLocalRotate(new Vector3(0,0,-_rotateAngle),0.5f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
		});
		
		if(_imageShadow)
		{
			_imageShadow.DOKill(false);
			_imageShadow.DOFade(0.0f,0.5f);
		}
	}
	
	public virtual void ResetAnim()
	{
		if(null == _imageDefault)
		{
			return;
		}
		
		_imageDefault.rectTransform.DOKill(false);
		
		// Restoring the cached scale also undoes any edge flip from FlipTool.
		_imageDefault.rectTransform.DOAnchorPos(_cacheDefaultPostion,0.5f);
		_imageDefault.rectTransform.DOLocalRotate(_cacheDefaultRotation,0.25f);
		_imageDefault.rectTransform.DOScale(_cacheScale,0.5f);
		
		if(_imageShadow)
		{
			_imageShadow.DOKill();
			_imageShadow.DOFade(1.0f,0.5f);
		}
	}

	public virtual void SetTouchEnabled(bool isEnabled)
	{
		this.GetComponent<Graphic>().raycastTarget = isEnabled;
	}

	public bool GetTouchEnabled()
	{
		return this.GetComponent<Graphic>().raycastTarget;
	}

	#region hierarchy drag enabled
	
	public virtual void SetDragEnabled(bool isEnabled)
	{
		// Clearing _isDown makes later OnDrag calls return early until a new OnBeginDrag.
		if(!isEnabled)
		{
			_isDown = false;
		}

		if(!_drag)
		{
			return;
		}

		_drag.canDrag = isEnabled;
	}
	
	#endregion

	#region IEventSystemToolHandler

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) 
	{
		// Returns false while the tool is dragged or tweening back, so raycasts pass through it to
		// whatever lies beneath.
		return !_isDragTool;
	}


	public void CancelDrag()
	{
		// Acts only mid-drag and leaves dragging disabled; callers must call SetDragEnabled(true)
		// to allow it again.
		if(_drag.isDragging)
		{
			SetDragEnabled(false);

			_drag.BackPosition();
		}
	}


	#endregion
}
