/*
 * Eyeshadow painting tool, which never moves its tool. Every sidebar change clears the painter and
 * records the index, but only index 0 resets the paint checker. SelectReset goes through the same
 * path with index 0, and OnMarkIndex reports the recorded index when painting finishes.
 */
using UnityEngine;
using CallbackType;

public class ToolEyeshadow : BaseTexturePaintTool
{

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

    public void SetMarkIndex(int index)
    {
        _markIndex = index;
    }

    protected override void  OnDoneSidebarItemChanged(int index)
    {
        ClearPainter();

        if (index == 0)
        {
            Tool.ResetPainterChecker();
        }

        _markIndex = index;

        _canUpdateAndShow = true;
    }

    protected override void SelectItem(int index)
    {
        base.SelectItem(index);
    }

    protected override void SelectReset()
    {
        OnDoneSidebarItemChanged(0);
    }

    public override void OnPaintFinish()
    {
        base.OnPaintFinish();

        OnMarkIndex.Invoke(_markIndex);
    }
}
