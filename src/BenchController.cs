using DG.Tweening;
using UnityEngine;

/// <summary>
/// The tool bench: slides in and out; when it comes in, its first tools pop in one after another.
/// </summary>
public class BenchController : MonoBehaviour
{
    #region Serialize Fields

    public RectTransform _bench;
    public RectTransform[] _arrayTool;

    // Laid out shown; hidden is this far away.
    public Vector2 _hideOffset = new Vector2(0, -300);

    #endregion

    private Vector2 _showPos;
    private Vector3[] _arrayToolScale;
    private bool _isShow;

    void Awake()
    {
        _showPos = _bench.anchoredPosition;
        _bench.anchoredPosition = _showPos + _hideOffset;

        _arrayToolScale = new Vector3[_arrayTool.Length];
        for (int i = 0; i < _arrayTool.Length; i++)
        {
            _arrayToolScale[i] = _arrayTool[i].localScale;
        }
    }

    /// <summary>
    /// showToolCount: how many tools, from the first, play the entry animation (-1: all).
    /// </summary>
    public void SetShowBenchWithCallback(bool isShow, CallbackType.CallbackB callback, int showToolCount = -1)
    {
        Sequence sequence = DOTween.Sequence();

        if (isShow != _isShow)
        {
            _isShow = isShow;
            AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_BENCHBAR_MOVE_IN);

            _bench.DOKill();
            sequence.Append(_bench.DOAnchorPos(isShow ? _showPos : _showPos + _hideOffset, 0.4f).SetEase(isShow ? Ease.OutBack : Ease.InBack));

            int count = showToolCount < 0 ? _arrayTool.Length : Mathf.Min(showToolCount, _arrayTool.Length);
            for (int i = 0; isShow && i < count; i++)
            {
                _arrayTool[i].localScale = Vector3.zero;
                sequence.Append(_arrayTool[i].DOScale(_arrayToolScale[i], 0.15f).SetEase(Ease.OutBack));
            }
        }
        else
        {
            sequence.AppendInterval(0.4f);
        }

        sequence.AppendCallback(() =>
        {
            if (null != callback)
            {
                callback(isShow);
            }
        });
    }
}
