/*
 * Handles a tool that must pass over a set of target colliders. Each target it completes is
 * deactivated and reported by its 1-based position, and OnDone fires when the count of completions
 * equals the array length. The first time the tool enters the area, a hurt event and a voice clip
 * fire once. After completion, all area callbacks return early. The hint sprite follows the last
 * target in the array that is still active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class ToolScar : CollisionTriggerHandler
{
    public GameObject[] _arrayTarget;

    /// <summary>
    /// Targets completed so far, compared with _arrayTarget.Length in IsDone; an empty array counts
    /// as done from the start.
    /// </summary>
    private int _doneCount;

    //tip
    public Transform _tip;

    public GameObject _targetDoneParticle;

    public AudioClip _targetDoneSound;
    public AudioClip _hurtVO;
    private bool _hasPlayHurtAnimOnce;

    private bool IsDone()
    {
        if (_doneCount == _arrayTarget.Length)
        {
            return true;
        }

        return false;
    }

    [Space] [SerializeField] protected UnityEvent _onDone = new UnityEvent();

    public UnityEvent OnDone
    {
        get { return _onDone; }
    }

    [SerializeField] protected CallbackType.UnityEventI _onDoneOne = new CallbackType.UnityEventI();

    public CallbackType.UnityEventI OnDoneOne
    {
        get { return _onDoneOne; }
    }

    [SerializeField] protected CallbackType.UnityEventV _onPlayHurtAnim = new CallbackType.UnityEventV();

    public CallbackType.UnityEventV OnPlayHurtAnim
    {
        get { return _onPlayHurtAnim; }
    }

    /// <summary>
    /// Scans from the end of the array and puts the hint one unit above the first active target it
    /// finds. If no target is active, the hint is left unchanged.
    /// </summary>
    public void UpdateTipPos()
    {
        for (int i = _arrayTarget.Length - 1; i >= 0; i--)
        {
            GameObject target = _arrayTarget[i];
            if (target.activeSelf)
            {
                ShowTargetTip(_tip.GetComponent<SpriteRenderer>());
                _tip.transform.localPosition = target.transform.localPosition + new Vector3(0, 1, 0);

                break;
            }
        }
    }

    public void StopTip()
    {
        HideTargetTip(_tip.GetComponent<SpriteRenderer>());
    }

    protected override void OnInAreaStart(CollisionTriggerTool tool)
    {
        if (IsDone())
        {
            return;
        }

        base.OnInAreaStart(tool);

        // The hurt event and voice clip fire on the first entry only, not on each later pass.
        if (!_hasPlayHurtAnimOnce)
        {
            _hasPlayHurtAnimOnce = true;
            OnPlayHurtAnim.Invoke();

            AudioManager.Instance.PlaySoundEffect(_hurtVO);
        }
    }

    protected override void OnInAreaWhile(CollisionTriggerTool tool)
    {
        if (IsDone())
        {
            return;
        }

        base.OnInAreaWhile(tool);
    }

    protected override void OnInAreaDone(CollisionTriggerTool tool)
    {
        if (IsDone())
        {
            return;
        }

        base.OnInAreaDone(tool);

        // Finds which target the tool finished over, so OnDoneOne can report its position counted
        // from 1; for example, the third array element reports 3.
        int i = 0;
        for (int j = 0; j < _arrayTarget.Length; j++)
        {
            if (tool.CurrentCollider.gameObject == _arrayTarget[j].gameObject)
            {
                i = j;
                break;
            }
        }

        if (i == -1)
        {
            return;
        }

        _doneCount++;

        if (null != _targetDoneParticle)
        {
            _targetDoneParticle.transform.localPosition = tool.CurrentCollider.transform.localPosition;
        }

        PlayTriggerParticle(_targetDoneParticle);

        if (null != _targetDoneSound)
        {
            AudioManager.Instance.PlaySoundEffect(_targetDoneSound);
        }

        OnDoneOne.Invoke(i + 1);

        // Deactivating the finished target makes UpdateTipPos skip it and move the hint to the
        // next one still active.
        tool.CurrentCollider.gameObject.SetActive(false);

        UpdateTipPos();

        if (IsDone())
        {
            // Stops any tween on the hint and hides it once every target is done.
            _tip.transform.DOKill();
            _tip.GetComponent<SpriteRenderer>().enabled = false;

            OnDone.Invoke();
        }
    }
}
