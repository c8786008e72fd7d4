/*
 * Drives a three-click syringe interaction. Dropping the dragged tool on the target area places
 * the injector, which then slides to its working spot and shows a looping finger hint. Each click
 * on the injector pushes the plunger one stage and drains the liquid from 1 to 0.6, then 0.3, then
 * 0. The third stage parks the injector off-screen and fires OnDone. A release outside the target
 * fires OnNotDone through OnRelaseTool. _hasTrigger stays set from the drop until the third stage
 * completes, so releases during the injection do not count as failures.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class ToolInject : CollisionTriggerHandler
{
    [Space] public Transform _tip;

    public RectTransform _injecter;

    public Image _liquid;

    public RectTransform _injectHandle;

    public RectTransform _tipFinger;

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

    [SerializeField] protected UnityEvent _onInjectOne = new UnityEvent();

    public UnityEvent OnInjectOne
    {
        get { return _onInjectOne; }
    }

    private bool _hasTrigger;

    /// <summary>
    /// Plunger stage for the next click: 0, then 1, then 2, then back to 0.
    /// </summary>
    private int _currentStep;

    private RectTransform _dragTarget;

    public AudioClip _triggerVO;

    /// <summary>
    /// Meant to be called when the drag ends. If no drop on the area has been registered, the
    /// release counts as a miss.
    /// </summary>
    public void OnRelaseTool() //外部调用，检测松手时的状态
    {
        if (_hasTrigger)
        {
            return;
        }

        OnNotDone.Invoke();
    }

    protected override void ActionImmediately(CollisionTriggerTool tool) //松手后触发碰撞
    {
        // Disabling the area collider makes the trigger act only once; a later contact with the
        // collider already off returns at once.
        BoxCollider2D collider = tool.CurrentCollider.GetComponent<BoxCollider2D>();
        if (!collider.enabled)
        {
            return;
        }

        collider.enabled = false;

        _hasTrigger = true;

        OnAreaTriggerCallback.Invoke();

        UGUIDrag drag = tool.GetComponent<UGUIDrag>();
        RectTransform dragTarget = drag.dragTarget;

        _liquid.fillAmount = 1;

        // Clicks on the injector are blocked while it slides into place. The 0.5 s sequence
        // re-enables them after resetting the stage to 0.
        _injecter.GetComponent<Image>().raycastTarget = false;

        // Resets the plunger to its fully drawn height of 86 and moves the injector onto the
        // dragged item before it animates away.
        _injectHandle.anchoredPosition = new Vector2(0, 86);
        _injecter.anchoredPosition = dragTarget.anchoredPosition;

        dragTarget.GetComponent<UnityEngine.UI.Image>().enabled = false;

        drag.OnEndDrag(null);

        PlayTriggerParticle(_particleAreaTrigger);

        PlayTriggerSound(); //target actived VO

        Sequence s = DOTween.Sequence();
        s.Append(_injecter.DOAnchorPos(new Vector2(95, 207), 0.5f));
        s.AppendCallback(() =>
        {
            _currentStep = 0;

            _dragTarget = dragTarget;

            _injecter.GetComponent<Image>().raycastTarget = true;

            ShowFingerTip();
        });
    }

    /// <summary>
    /// Each click queues a 1.2 s tween of plunger and liquid together, and the finger hint returns
    /// afterward. The stage variable advances as soon as the click is handled, not when the tween
    /// ends.
    /// </summary>
    public void OnClickInject()
    {
        Sequence s = DOTween.Sequence();
        s.AppendCallback(() => { HideFingerTip(); });
        if (_currentStep == 0)
        {
            s.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(_triggerVO);
                OnChangeAction();
                // The first push shows the dragged item's image again, which was hidden on drop,
                // and fires OnInjectOne.
                _dragTarget.GetComponent<Image>().enabled = true;
                OnInjectOne.Invoke();
            });

            s.Append(_injectHandle.DOAnchorPos(new Vector2(0, 60), 1.2f));
            s.Join(_liquid.DOFillAmount(0.6f, 1.2f));

            s.AppendCallback(() => { ShowFingerTip(); });

            _currentStep = 1;
        }
        else if (_currentStep == 1)
        {
            s.Append(_injectHandle.DOAnchorPos(new Vector2(0, 40), 1.2f));
            s.Join(_liquid.DOFillAmount(0.3f, 1.2f));

            s.AppendCallback(() => { ShowFingerTip(); });

            _currentStep = 2;
        }
        else if (_currentStep == 2)
        {
            s.Append(_injectHandle.DOAnchorPos(new Vector2(0, 30), 1.2f));
            s.Join(_liquid.DOFillAmount(0, 1.2f));

            s.AppendCallback(() =>
            {
                _injecter.anchoredPosition = new Vector2(2000, 2000);

                _hasTrigger = false;

                OnDone.Invoke();
            });

            // The third stage blocks further clicks until the next drop re-enables them in
            // ActionImmediately.
            _injecter.GetComponent<Image>().raycastTarget = false;

            _currentStep = 0;
        }
    }

    //tip
    public void UpdateTipPos()
    {
        ShowTargetTip(_tip.GetComponent<SpriteRenderer>());
        _tip.transform.localPosition = new Vector3(5.22f, 6.68f, 0);
    }

    public void StopTip()
    {
        HideTargetTip(_tip.GetComponent<SpriteRenderer>());
    }

    private void ShowFingerTip()
    {
        _tipFinger.gameObject.SetActive(true);
        _tipFinger.DOKill();
        _tipFinger.anchoredPosition = new Vector2(46, 99);
        // The loop count -1 repeats without end, restarting from (46, 99) on each cycle until
        // HideFingerTip kills it.
        _tipFinger.DOAnchorPos(new Vector2(39, -22), 1.5f).SetEase(Ease.InSine).SetLoops(-1);
    }

    private void HideFingerTip()
    {
        _tipFinger.DOKill();
        _tipFinger.gameObject.SetActive(false);
    }
}
