/*
 * Eyebrow painting tool, with the same show-and-bob handling as the blusher tool but based at
 * (190, -100). On each sidebar change it records the index and resets the checker. Index 0 also
 * calls ResetPainter and hides the tool off to the right; any other index keeps the current
 * painting and shows the tool. When painting finishes, OnMarkIndex reports the recorded index.
 */
using UnityEngine;
using DG.Tweening;
using CallbackType;

public class ToolEyebrow : BaseTexturePaintTool
{
    private int _markIndex;
    private bool _isEnabled;



    [SerializeField]
    private UnityEventI _onMarkIndex = new UnityEventI();
    public UnityEventI OnMarkIndex
    {
        get
        {
            return _onMarkIndex;
        }
    }

    public void SetToolEnabled(bool isEnabled)
    {
        if(isEnabled == _isEnabled)
        {
            return;
        }

        _isEnabled = isEnabled;

        // Disabling adds 1000 to x, moving the tool to (1190, -100).
        Vector2 anchoredPositon = new Vector2(190f, -100f);
        if (!isEnabled)
        {
            anchoredPositon.x += 1000f;
        }

        RectTransform rtf = Tool.GetComponent<RectTransform>();
        rtf.anchoredPosition = anchoredPositon;

        rtf.DOKill();
        if(isEnabled)
        {
            rtf.DOAnchorPosY(anchoredPositon.y + 10, 0.6f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void StopToolTipAnim()
    {
        Tool.GetComponent<RectTransform>().DOKill();
    }

    protected override void OnDoneSidebarItemChanged(int index)
    {
        bool needActive = true;

        _markIndex = index;

        Tool.ResetPainterChecker();
        if (index == 0)
        {
            ResetPainter();
            needActive = false;
        }

        SetToolEnabled(needActive);

        _canUpdateAndShow = true;
    }

    public override void OnPaintFinish()
    {
        base.OnPaintFinish();

        OnMarkIndex.Invoke(_markIndex);
    }
}
