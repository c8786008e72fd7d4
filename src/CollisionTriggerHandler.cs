using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Reacts to CollisionTriggerTools on its target colliders: at once on touching
/// (ActionImmediately), and by rubbing: time spent in the area fills up to _inAreaDuration, then
/// OnInAreaDone runs (once per entry).
/// </summary>
public class CollisionTriggerHandler : MonoBehaviour
{
    #region Serialize Fields

    public Collider2D[] _arrayTargetCollider;
    public float _inAreaDuration = 1f;

    public GameObject _particleAreaTrigger;
    public AudioClip _soundAreaTrigger;
    public GameObject _particleBubble;

    [SerializeField]
    protected UnityEvent _onAreaTriggerCallback = new UnityEvent();

    public UnityEvent OnAreaTriggerCallback
    {
        get { return _onAreaTriggerCallback; }
    }

    #endregion

    private float _inAreaTime;
    private bool _isInAreaDone;
    private bool _hasTipScale;
    private Vector3 _tipScale;

    #region Trigger

    public bool IsTarget(Collider2D other)
    {
        return null != _arrayTargetCollider && Array.IndexOf(_arrayTargetCollider, other) >= 0;
    }

    public void TriggerEnter(CollisionTriggerTool tool)
    {
        _inAreaTime = 0;
        _isInAreaDone = false;

        ActionImmediately(tool);

        // A tool that ActionImmediately has already put down does not go on rubbing.
        if (tool.Drag.isDragging)
        {
            OnInAreaStart(tool);
        }
    }

    public void TriggerStay(CollisionTriggerTool tool)
    {
        if (_isInAreaDone)
        {
            return;
        }

        _inAreaTime += Time.deltaTime;
        OnInAreaWhile(tool);

        if (_inAreaTime >= _inAreaDuration)
        {
            _isInAreaDone = true;
            OnInAreaDone(tool);
        }
    }

    public void TriggerExit(CollisionTriggerTool tool)
    {
        _inAreaTime = 0;
        _isInAreaDone = false;
    }

    #endregion

    #region Actions

    protected virtual void ActionImmediately(CollisionTriggerTool tool)
    {
        // Only the tools that act on touching override this.
    }

    protected virtual void OnInAreaStart(CollisionTriggerTool tool)
    {
        OnAreaTriggerCallback.Invoke();
        PlayTriggerParticle(_particleAreaTrigger);
        PlayTriggerSound();
    }

    protected virtual void OnInAreaWhile(CollisionTriggerTool tool)
    {
        // The rubbing particle follows the tool.
        if (null != _particleAreaTrigger)
        {
            _particleAreaTrigger.transform.position = tool.Drag.dragTarget.position;
        }
    }

    protected virtual void OnInAreaDone(CollisionTriggerTool tool)
    {
        OnChangeAction();
    }

    /// <summary>
    /// The target has changed: a small bubble.
    /// </summary>
    protected virtual void OnChangeAction()
    {
        PlayTriggerParticle(_particleBubble);
    }

    #endregion

    #region Effect

    protected void PlayTriggerParticle(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        if (obj.GetComponent<ParticleSystem>())
        {
            obj.GetComponent<ParticleSystem>().Play();
        }
        else if (obj.GetComponent<Particle2DSystem>())
        {
            obj.GetComponent<Particle2DSystem>().Play();
        }
    }

    protected void PlayTriggerSound()
    {
        if (null != _soundAreaTrigger)
        {
            AudioManager.Instance.PlaySoundEffect(_soundAreaTrigger);
        }
    }

    /// <summary>
    /// Shows the tip on the target, pulsing.
    /// </summary>
    protected void ShowTargetTip(SpriteRenderer tip)
    {
        Transform tipTransform = tip.transform;
        tipTransform.DOKill();
        if (!_hasTipScale)
        {
            _hasTipScale = true;
            _tipScale = tipTransform.localScale;
        }

        tip.enabled = true;
        tipTransform.localScale = _tipScale;
        tipTransform.DOScale(_tipScale * 1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    protected void HideTargetTip(SpriteRenderer tip)
    {
        tip.transform.DOKill();
        if (_hasTipScale)
        {
            tip.transform.localScale = _tipScale;
        }
        tip.enabled = false;
    }

    #endregion
}
