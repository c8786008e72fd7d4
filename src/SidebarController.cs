using DG.Tweening;
using UnityEngine;

/// <summary>
/// The sidebar of choices: slides in showing one item list, or out.
/// </summary>
public class SidebarController : MonoBehaviour
{
    #region Serialize Fields

    public RectTransform _bar;
    public RectTransform[] _arrayBarItem;

    // Laid out shown; hidden is this far away.
    public Vector2 _hideOffset = new Vector2(300, 0);

    #endregion

    private Vector2 _showPos;

    void Awake()
    {
        _showPos = _bar.anchoredPosition;
        _bar.anchoredPosition = _showPos + _hideOffset;
    }

    /// <summary>
    /// Shows only barItem's list and slides the bar in or out.
    /// </summary>
    public void SetShowBar(bool isShow, RectTransform barItem, CallbackType.CallbackB callback = null)
    {
        for (int i = 0; i < _arrayBarItem.Length; i++)
        {
            _arrayBarItem[i].gameObject.SetActive(_arrayBarItem[i] == barItem);
        }

        SetShowBarSimpleWithCallback(isShow, callback);
    }

    /// <summary>
    /// Slides the bar in or out without changing its list.
    /// </summary>
    public void SetShowBarSimpleWithCallback(bool isShow, CallbackType.CallbackB callback)
    {
        _bar.DOKill();
        _bar.DOAnchorPos(isShow ? _showPos : _showPos + _hideOffset, 0.4f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (null != callback)
            {
                callback(isShow);
            }
        });
    }
}
