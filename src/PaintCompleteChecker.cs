using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Watches the painted share of the painter beside it: reports progress (1 at the threshold) and,
/// once past the threshold, completion (once until ResetChecker).
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public float _threshold = 0.6f;

    [SerializeField]
    protected UnityEvent<float> _onProgress = new UnityEvent<float>();

    public UnityEvent<float> OnProgress
    {
        get { return _onProgress; }
    }

    [SerializeField]
    protected UnityEvent _onComplete = new UnityEvent();

    public UnityEvent OnComplete
    {
        get { return _onComplete; }
    }

    private bool _isComplete;

    public void Check()
    {
        float ratio = GetComponent<RenderTexturePainter>().CoverageRatio;
        OnProgress.Invoke(Mathf.Clamp01(ratio / _threshold));

        if (!_isComplete && ratio >= _threshold)
        {
            _isComplete = true;
            OnComplete.Invoke();
        }
    }

    public void ResetChecker()
    {
        _isComplete = false;
        OnProgress.Invoke(0f);
    }
}
