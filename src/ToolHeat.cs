/*
 * Handles the heat tool dropped on the patient. A valid collision swaps the dragged image for the
 * heat graphic, which slides to a role-specific spot. On arrival it plays a sound, runs the change
 * action and raises OnDone. The graphic vanishes 0.15 s later, and the tool image returns after
 * another 2.5 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToolHeat : CollisionTriggerHandler
{
    [Space]
	public Transform _tip;

	public RectTransform _heat;

    /// <summary>
    /// Set while a trigger's sequence runs, so that OnRelaseTool skips OnNotDone.
    /// </summary>
    bool _hasTrigger;
	public AudioClip _animSound;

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
		// Disabled on the first hit, so repeated collisions are ignored.
		if (!curCollider.enabled)
		{
			return;
		}
		curCollider.enabled = false;

        _hasTrigger = true;

		OnAreaTriggerCallback.Invoke();


        UGUIDrag drag = tool.GetComponent<UGUIDrag>();

		RectTransform dragTarget = drag.dragTarget;
		_heat.anchoredPosition = dragTarget.anchoredPosition;
		_heat.GetComponent<Image>().enabled = true;
		dragTarget.GetComponent<Image>().enabled = false;

        drag.OnEndDrag(null);

        PlayTriggerParticle(_particleAreaTrigger);
		PlayTriggerSound();

		// Ballet targets (108, 181); other roles target (29, 178).
		Vector2 viewPos = GameManager.Instance.Role == GameManager.RoleType.Ballet ? new Vector2(108f, 181f) : new Vector2(29f, 178f);
        Sequence seq = DOTween.Sequence();
        seq.Append(_heat.DOAnchorPos(viewPos, .5f));
        seq.AppendCallback(delegate
		{
			AudioManager.Instance.PlaySoundEffect(_animSound, 1f);
			OnChangeAction();
			OnDone.Invoke();
        });

		seq.AppendInterval(.15f);
		seq.AppendCallback(delegate {

			_heat.GetComponent<Image>().enabled = false;
		});

		// The tool image returns 2.65 s after arrival, which is 3.15 s after the trigger.
		seq.AppendInterval(2.5f);
        seq.AppendCallback(delegate {
			dragTarget.GetComponent<Image>().enabled = true;

			_hasTrigger = false;
        });
	}

	public void UpdateTipPos()
	{
		// tip
		ShowTargetTip(_tip.GetComponent<SpriteRenderer>());

		// The tip position also depends on role; only x differs, 4.37 for Ballet and 3.52
		// otherwise.
		Vector3 tipPos = GameManager.Instance.Role == GameManager.RoleType.Ballet ? new Vector3(4.37f, 7.79f, 0f) : new Vector3(3.52f, 7.79f, 0f);
		_tip.transform.localPosition = tipPos;
	}

	public void StopTip()
	{
		HideTargetTip (_tip.GetComponent<SpriteRenderer> ());
	}
}
