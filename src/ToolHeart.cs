/*
 * Handles the heart-rate tool dropped on the patient. On the first valid collision, it swaps the
 * dragged image for a phone graphic and slides the phone into place. It then plays a voice line, a
 * heartbeat loop and a heart-rate animation. When the animation ends, the phone slides away, the
 * tool image returns and OnDone is raised. OnRelaseTool raises OnNotDone for releases that did not
 * trigger.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToolHeart : CollisionTriggerHandler
{
	[Space]
	public Transform _tip;

	public RectTransform _heartPhone;

	public UnityArmatureComponent _heartRateAnim;

	/// <summary>
	/// True from a trigger until its whole sequence finishes; while set, a release does not raise
	/// OnNotDone.
	/// </summary>
	bool _hasTrigger;
	public AudioClip _triggerVO;
	public AudioClip _heartBeatEffect;

    public RectTransform _tail;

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

	// tweenInAnim
	public void SetShowTail(bool isShow)
    {
        Sequence seq = DOTween.Sequence();
		if (!isShow)
        {
			seq.AppendInterval(.5f);
        }

        seq.AppendCallback(delegate {
            float posX = _tail.anchoredPosition.x;
            // The tail shows at y -1098 and hides at -1303; hiding waits 0.5 s, showing happens at
            // once.
            _tail.anchoredPosition = new Vector2(posX, isShow ? -1098f : -1303f); 
        });
    }
	#endregion

	protected override void ActionImmediately(CollisionTriggerTool tool)
    {
		BoxCollider2D curCollider = tool.CurrentCollider.GetComponent<BoxCollider2D>();
		// The collider is disabled on the first hit, so later collisions return here and trigger
		// only once.
		if (!curCollider.enabled)
		{
			return;
		}
		curCollider.enabled = false;

        _hasTrigger = true;

		OnAreaTriggerCallback.Invoke();


        UGUIDrag drag = tool.GetComponent<UGUIDrag>();

        // image
		RectTransform dragTarget = drag.dragTarget;
		_tail.GetComponent<Image>().enabled = false;
		// The phone appears exactly where the dragged tool was, and the tool's own image is
		// hidden.
		_heartPhone.anchoredPosition = dragTarget.anchoredPosition;
		_heartPhone.GetComponent<Image>().enabled = true;
		dragTarget.GetComponent<Image>().enabled = false;

        // Ends the drag directly, with no event data.
        drag.OnEndDrag(null);

        PlayTriggerParticle(_particleAreaTrigger);
        PlayTriggerSound();

        Sequence seq = DOTween.Sequence();
		seq.Append(_heartPhone.DOAnchorPos(new Vector2(-9f, -84), .5f));
		seq.AppendCallback(delegate {
			// show vo
			AudioManager.Instance.PlaySoundEffect(_triggerVO, 1f);

			// play sound
			string beatID = AudioManager.Instance.PlayMusic(_heartBeatEffect, 1f);

			// show phone
			_heartRateAnim.gameObject.SetActive(true);
			_heartRateAnim.animation.Play("newAnimation", 1);
			_heartRateAnim.AddEventListener(DragonBones.EventObject.COMPLETE, delegate(string type, EventObject eventObject) {

				// action
				AudioManager.Instance.StopMusicByGUID(beatID);
				_heartRateAnim.gameObject.SetActive(false);

				Sequence seq2 = DOTween.Sequence();
				// Slides the phone down to y -2000, out of view, before the tool image comes back.
				seq2.Append(_heartPhone.DOAnchorPosY(-2000f, .5f, false));
				seq2.AppendCallback(delegate {
					_heartPhone.GetComponent<Image>().enabled = false;

					// bubble anim
					OnChangeAction();

					dragTarget.GetComponent<Image>().enabled = true;

					OnDone.Invoke();

					_tail.GetComponent<Image>().enabled = true;
					// Clearing the flag lets later releases raise OnNotDone again.
					_hasTrigger = false;
				});
			});
        });
	}

	public void UpdateTipPos()
	{
		// tip
		ShowTargetTip(_tip.GetComponent<SpriteRenderer>());
		_tip.transform.localPosition = new Vector3(4.26f, 6.39f, 0f);
	}

	public void StopTip()
	{
		HideTargetTip (_tip.GetComponent<SpriteRenderer> ());
	}
}
