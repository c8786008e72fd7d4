/*
 * Handles the ice bag tool. On a valid collision, the dragged image is replaced by the ice bag
 * graphic, which slides to a role-specific spot and raises OnDone on arrival. The graphic hides
 * 0.15 s later. After another 2.5 s, a voice line plays and the tool image returns.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToolIce : CollisionTriggerHandler
{
	[Space]
	public Transform _tip;

	public RectTransform _iceBag;

	/// <summary>
	/// Set while a trigger's sequence runs, so that OnRelaseTool skips OnNotDone.
	/// </summary>
	bool _hasTrigger;
	public AudioClip _triggerVO;

	#region Event
	[SerializeField]
	protected UnityEvent _onDone = new UnityEvent();

	[SerializeField]
	protected UnityEvent _onNotDone = new UnityEvent();

	public UnityEvent OnDone
	{
		get { return _onDone; }
	}

	public UnityEvent OnNotDone
	{
		get { return _onNotDone; }
	}
	#endregion

	#region Tool
	public void OnRelaseTool()
	{
		if (_hasTrigger)
		{
			return;
		}

		OnNotDone.Invoke();
	}
	#endregion

	protected override void ActionImmediately(CollisionTriggerTool tool)
	{
		BoxCollider2D curCollider = tool.CurrentCollider.GetComponent<BoxCollider2D>();
		if (!curCollider.enabled)
		{
			return;
		}
		// The first hit disables the collider, so further hits return early.
		curCollider.enabled = false;

		_hasTrigger = true;

		OnAreaTriggerCallback.Invoke();


		UGUIDrag drag = tool.GetComponent<UGUIDrag>();

		RectTransform dragTarget = drag.dragTarget;
		_iceBag.anchoredPosition = dragTarget.anchoredPosition;
		_iceBag.GetComponent<Image>().enabled = true;
		dragTarget.GetComponent<Image>().enabled = false;

		drag.OnEndDrag(null);

		PlayTriggerParticle(_particleAreaTrigger);
		PlayTriggerSound();

        // Ballet targets (14, 391); other roles target (0, 378).
        Vector2 viewPos = GameManager.Instance.Role == GameManager.RoleType.Ballet ? new Vector2(14f, 391f) : new Vector2(0f, 378f);
		Sequence seq = DOTween.Sequence();
		seq.Append(_iceBag.DOAnchorPos(viewPos, .5f));
        seq.AppendCallback(delegate {
			OnChangeAction();
            OnDone.Invoke();
		});

		seq.AppendInterval(.15f);
		seq.AppendCallback(delegate {

			_iceBag.GetComponent<Image>().enabled = false;
		});

		seq.AppendInterval(2.5f);
		seq.AppendCallback(delegate {
			// show vo
			AudioManager.Instance.PlaySoundEffect(_triggerVO, 1f);

			dragTarget.GetComponent<Image>().enabled = true;

			// Clearing the flag lets later releases raise OnNotDone again.
			_hasTrigger = false;
		});
	}

	public void UpdateTipPos()
	{
		// tip
		ShowTargetTip(_tip.GetComponent<SpriteRenderer>());
		// The tip uses one fixed local spot for every role.
		_tip.transform.localPosition = new Vector3(4.13f, 8.91f, 0f);
	}

	public void StopTip()
	{
		HideTargetTip (_tip.GetComponent<SpriteRenderer> ());
	}
}
