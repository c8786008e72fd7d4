/*
 * Handles an X-ray tool. While the tool is picked up, the X-ray image follows the dragged item
 * each frame. Dropping the tool on the area slides the X-ray to a fixed spot, plays a voice clip
 * and, after 0.5 s, opens a bone-matching popup. The popup's yes or no answer fires OnDone or
 * OnNotDone, and 0.15 s later the tool is reset and _hasTrigger is cleared. A release without a
 * drop on the area fires OnNotDone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class ToolXRay : CollisionTriggerHandler
{
    [Space] public Transform _tip;

    public RectTransform _dragTarget;

    public RectTransform _xray;

    [SerializeField] protected UnityEvent _onDone = new UnityEvent();

    public UnityEvent OnDone
    {
        get { return _onDone; }
    }

    [SerializeField] protected UnityEvent _onNotDone = new UnityEvent();

    public UnityEvent OnNotDone
    {
        get { return _onNotDone; }
    }

    private bool _isPickupTool;

    private bool _hasTrigger;

    public AudioClip _triggerVO;

    private void Update()
    {
        if (!_isPickupTool)
        {
            return;
        }

        // Copies the dragged item's anchored position, so the X-ray image moves with it while it
        // is held.
        _xray.anchoredPosition = _dragTarget.anchoredPosition;
    }

    /// <summary>
    /// Picking up the tool hides the item's own image, because the X-ray image is drawn in its
    /// place. Both pickup and release first park the X-ray at (2000, 2000), and Update moves it
    /// back onto the item on the next frame when the tool is held.
    /// </summary>
    public void SetToolPickup(bool isPickup)
    {
        _isPickupTool = isPickup;
        _dragTarget.GetComponent<UnityEngine.UI.Image>().enabled = !isPickup;
        _xray.anchoredPosition = new Vector2(2000, 2000);
    }

    public void OnRelaseTool() //外部调用，检测松手时的状态
    {
        if (_hasTrigger)
        {
            return;
        }

        OnNotDone.Invoke();
    }

    /// <summary>
    /// A single drop on the area runs this. The disabled collider stops later contacts from
    /// repeating it, and the cleared pickup flag stops Update from pulling the X-ray back onto the
    /// item.
    /// </summary>
    protected override void ActionImmediately(CollisionTriggerTool tool) //松手后触发碰撞
    {
        BoxCollider2D collider = tool.CurrentCollider.GetComponent<BoxCollider2D>();
        if (!collider.enabled)
        {
            return;
        }

        collider.enabled = false;

        _hasTrigger = true;

        _isPickupTool = false;

        OnAreaTriggerCallback.Invoke();

        UGUIDrag drag = tool.GetComponent<UGUIDrag>();
        RectTransform dragTarget = drag.dragTarget;

        dragTarget.GetComponent<UnityEngine.UI.Image>().enabled = false;
        drag.OnEndDrag(null);

        PlayTriggerParticle(_particleAreaTrigger);

        PlayTriggerSound(); //target actived VO

        Sequence s = DOTween.Sequence();
        s.Append(_xray.DOAnchorPos(new Vector2(184, 3), 0.5f));
        s.AppendCallback(() => { AudioManager.Instance.PlaySoundEffect(_triggerVO); });
        s.AppendInterval(0.5f);
        // Parks the X-ray, opens the popup and shows the dragged item's image again.
        s.AppendCallback(() =>
        {
            SetToolPickup(false);

            ShowPopup();

            dragTarget.GetComponent<UnityEngine.UI.Image>().enabled = true;
        });
    }

    private void ShowPopup()
    {
        Level5BoneController boneMatcher =
            Instantiate(Resources.Load<Level5BoneController>("Level5/Level5BoneCanvas"));
        // The handler is attached to each new popup instance. After an answer, the reset waits
        // 0.15 s, so _hasTrigger stays set across the result events and a release in that window
        // does not add a second OnNotDone.
        boneMatcher.CloseCallback += (bool isYes) =>
        {
            Sequence s = DOTween.Sequence();
            s.AppendCallback(() =>
            {
                OnChangeAction();
                if (isYes)
                {
                    OnDone.Invoke();
                }
                else
                {
                    OnNotDone.Invoke();
                }
            });

            s.AppendInterval(0.15f);
            s.AppendCallback(() =>
            {
                SetToolPickup(false);
                _hasTrigger = false;
            });
        };
    }

    //tip
    public void UpdateTipPos()
    {
        ShowTargetTip(_tip.GetComponent<SpriteRenderer>());
        _tip.transform.localPosition = new Vector3(6.33f, 4.61f, 0);
    }

    public void StopTip()
    {
        HideTargetTip(_tip.GetComponent<SpriteRenderer>());
    }
}
