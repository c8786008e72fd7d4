/*
 * Wraps a Bones2D Armature so callers can play named Animator states, learn the clip length in
 * seconds, and get a completion callback that is stored until AnimationCompleteCallback is
 * invoked.
 */
using UnityEngine;
using DG.Tweening;
using Bones2D;

public class BaseModelHandler : MonoBehaviour 
{
	/// <summary>
	/// 模型实体
	/// </summary>
	public Armature _model;
	private CallbackType.CallbackV _animationCompleteCallback;

	public virtual void Init(CallbackType.CallbackV callback = null)
	{
		if(null != callback)
		{
			// A null callback schedules nothing; otherwise the callback runs after a 0.1 second
			// DOTween delay, never inside Init itself.
			Sequence animSeq = DOTween.Sequence();
			animSeq.AppendInterval(0.1f);
			animSeq.AppendCallback(()=>{ callback(); });
		}
        
    }

	public float PlayAnimtion(string animName, CallbackType.CallbackV callback = null)
	{
		AnimationClip[] clips = _model.animator.runtimeAnimatorController.animationClips;
		AnimationClip currentClip = null;
		for(int i=0;i<clips.Length;i++)
		{
			AnimationClip clip = clips[i];
			if(animName == clip.name)
			{
				currentClip =  clip;
				break;
			}
		}

		// Replaces any earlier callback; the state is played from normalized time 0 even when no
		// clip name matched, in which case 0 is returned.
		_animationCompleteCallback = callback;
		_model.animator.Play(animName, 0, 0);

		if(null != currentClip)
		{
			return currentClip.length;
		}
		else
		{
			return 0f;
		}
	}

    public void AnimationCompleteCallback()
    {
        if(null == _animationCompleteCallback)
        {
            return;
        }

        _animationCompleteCallback();
    }

    public Animator GetAnimator()
    {
        return _model.animator;
    }

	public void SetOrderInLayer(int order)
	{
		_model.sortingOrder = order;
	}
}
