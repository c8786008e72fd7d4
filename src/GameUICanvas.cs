/*
 * Base for the canvas controllers, using inspector-assigned objects. Init hides the Next button
 * and the input blocker. The other methods switch the UI buttons, pop in Next, raise the blocker
 * over its siblings, and loop a tip image between two anchored positions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the canvas controllers: the UI buttons, the Next button, a full-screen input blocker
/// and a looping finger tip.
/// </summary>
public class GameUICanvas : MonoBehaviour
{
    #region Serialize Fields

    public GameObject _btnNext;
    public GameObject[] _arrayUIBtn;
    public GameObject _blockView;

    #endregion

    public virtual void Init()
    {
        if (null != _btnNext)
        {
            _btnNext.SetActive(false);
        }

        HideBlockView();
    }

    public void SetUIBtnShow(bool isShow)
    {
        if (null == _arrayUIBtn)
        {
            return;
        }

        for (int i = 0; i < _arrayUIBtn.Length; i++)
        {
            _arrayUIBtn[i].SetActive(isShow);
        }
    }

    public void ShowBtnNext()
    {
        Transform btn = _btnNext.transform;
        // Killing the running tween first means a repeated call restarts the pop from zero scale.
        btn.DOKill();
        _btnNext.SetActive(true);
        btn.localScale = Vector3.zero;
        btn.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    #region Block View

    public void ShowBlockView()
    {
        if (null == _blockView)
        {
            return;
        }

        // Last sibling, so it lies over everything else in its canvas.
        _blockView.transform.SetAsLastSibling();
        _blockView.SetActive(true);
    }

    public void HideBlockView()
    {
        if (null != _blockView)
        {
            _blockView.SetActive(false);
        }
    }

    #endregion

    #region Tip

    public void ShowTargetTipRT(Image tip, Vector2 from, Vector2 to, LoopType loopType)
    {
        RectTransform rt = tip.rectTransform;
        rt.DOKill();
        tip.gameObject.SetActive(true);
        rt.anchoredPosition = from;
        // -1 loops forever, one second per pass. Yoyo travels back and forth, while Restart snaps
        // back to from on every pass.
        rt.DOAnchorPos(to, 1f).SetLoops(-1, loopType);
    }

    public void HideTargetTipRT(Image tip)
    {
        // The tween is killed before hiding so the endless loop stops rather than running on an
        // inactive object.
        tip.rectTransform.DOKill();
        tip.gameObject.SetActive(false);
    }

    #endregion
}
