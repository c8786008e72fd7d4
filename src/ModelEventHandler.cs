/*
 * Forwards each AnimationComplete call to the UnityEvent assigned in the inspector.
 */
using UnityEngine;

public class ModelEventHandler : MonoBehaviour 
{
    public CallbackType.UnityEventV _animtionCompleteCallback;

    public void AnimationComplete()
    {
        _animtionCompleteCallback.Invoke();
    }
}
