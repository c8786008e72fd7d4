using DG.Tweening;
using UnityEngine;

/// <summary>
/// A brush: paints at its tip into the stroke layer (TempPainter) while it is dragged, or while it
/// is selected (TriggerClickTool) and the pointer is held down, the brush then following the pointer.
/// </summary>
public class ScribbleTool : BaseTool
{
    [Header("Scribble")]
    public RenderTexturePainter[] _arrayPainter = new RenderTexturePainter[2];
    public PaintCompleteChecker _painterChecker;
    public RectTransform _brushTip;

    private bool _isSelected;
    private Vector2 _selectStartPos;

    public RenderTexturePainter MainPainter
    {
        get { return _arrayPainter[0]; }
        set { _arrayPainter[0] = value; }
    }

    public RenderTexturePainter TempPainter
    {
        get { return _arrayPainter[1]; }
        set { _arrayPainter[1] = value; }
    }

    void Update()
    {
        bool isHeld = _isSelected && Input.GetMouseButton(0);
        if (isHeld)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = transform.position.z;
            transform.position = pos;
        }

        if (isHeld || (null != _drag && _drag.isDragging))
        {
            PaintAtTip();
        }
    }

    private void PaintAtTip()
    {
        if (null == TempPainter)
        {
            return;
        }

        Vector3 tipPos = (null != _brushTip ? _brushTip : transform).position;
        if (TempPainter.Paint(tipPos) && null != _painterChecker)
        {
            _painterChecker.Check();
        }
    }

    /// <summary>
    /// Acts as a tap on the brush: picks it up, or puts it back where it was picked up.
    /// </summary>
    public void TriggerClickTool()
    {
        RectTransform rt = GetComponent<RectTransform>();
        _isSelected = !_isSelected;

        if (_isSelected)
        {
            rt.DOKill();
            _selectStartPos = rt.anchoredPosition;
            _onToolStart.Invoke();
        }
        else
        {
            rt.DOAnchorPos(_selectStartPos, 0.3f);
            _onToolEnd.Invoke();
        }
    }

    public void ResetPainterChecker()
    {
        if (null != _painterChecker)
        {
            _painterChecker.ResetChecker();
        }
    }
}
