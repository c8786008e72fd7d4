using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI tool under the pointer and, on release, tweens it back to where the drag started.
/// A drag starts at the first move that DragValidCheckEvent accepts (any move if none is set).
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Fields

    public RectTransform dragTarget;
    public Vector3 dragTargetWorldPos;
    public bool isDragging;
    public bool canDrag = true;

    private bool _isPressed;
    private bool _isBacking;
    private Vector2 _startPos;

    #endregion

    #region Events

    public event Func<PointerEventData, bool> DragValidCheckEvent;
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    #endregion

    void Awake()
    {
        if (null == dragTarget)
        {
            dragTarget = GetComponent<RectTransform>();
        }
    }

    #region Drag Handler

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        _isPressed = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !_isPressed)
        {
            return;
        }

        if (!isDragging)
        {
            // A tool flying back or a locked tool does not start a drag.
            if (!canDrag || _isBacking)
            {
                return;
            }

            if (null != DragValidCheckEvent && !DragValidCheckEvent(eventData))
            {
                return;
            }

            isDragging = true;
            dragTarget.DOKill();
            _startPos = dragTarget.anchoredPosition;

            if (null != OnBeginDragAction)
            {
                OnBeginDragAction(this, eventData);
            }
        }

        Vector3 worldPos = Camera.main.ScreenToWorldPoint(eventData.position);
        worldPos.z = dragTarget.position.z;
        dragTargetWorldPos = worldPos;

        // Listeners may change dragTargetWorldPos (e.g. to keep the tool inside an area).
        if (null != OnDragAction)
        {
            OnDragAction(this, eventData);
        }

        dragTarget.position = dragTargetWorldPos;
    }

    /// <summary>
    /// Also called by the tools themselves, with null, to end a drag at once.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        _isPressed = false;

        if (!isDragging)
        {
            return;
        }

        isDragging = false;

        if (null != OnEndDragAction)
        {
            OnEndDragAction(this, eventData);
        }

        BackPosition();
    }

    #endregion

    /// <summary>
    /// Ends any drag and tweens the target back to where the drag started.
    /// </summary>
    public void BackPosition()
    {
        isDragging = false;
        _isPressed = false;
        _isBacking = true;

        dragTarget.DOKill();
        dragTarget.DOAnchorPos(_startPos, 0.3f).OnComplete(() =>
        {
            _isBacking = false;

            if (null != OnTweenOverAction)
            {
                OnTweenOverAction(this);
            }
        });
    }
}
