/*
 * Blusher painting tool. When a sidebar item finishes changing, it records the index, clears the
 * painter, resets the checker, and shows the tool for any index except 0. An enabled tool sits at
 * (180, -186) and bobs 10 units up and down every 0.6 s; a disabled tool is moved 1000 units to
 * the right. When painting finishes, OnMarkIndex reports the recorded index.
 */
using UnityEngine;
using CallbackType;
using DG.Tweening;

public class ToolBlusher : BaseTexturePaintTool
{

    private bool _isEnabled;
    private int _markIndex = 0;



    [Space]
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
        // Repeating the same state returns early, so the bobbing tween is not restarted.
        if(isEnabled == _isEnabled)
        {
            return;
        }

        _isEnabled = isEnabled;

        Vector2 anchoredPositon = new Vector2(180f, -186f);
        if (!isEnabled)
        {
            anchoredPositon.x += 1000f;
        }

        RectTransform rtf = Tool.GetComponent<RectTransform>();
        rtf.anchoredPosition = anchoredPositon;

        // Running tweens are killed first, so a new bob never stacks on an old one and a disabled
        // tool stays still.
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
        ClearPainter();
        Tool.ResetPainterChecker();
        if (index == 0)
        {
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
