using UnityEngine;

/// <summary>
/// A dragged tool with a trigger collider: tells its handler when, while dragged, it enters, stays
/// in and leaves one of the handler's target colliders.
/// </summary>
public class CollisionTriggerTool : BaseTool
{
    public CollisionTriggerHandler _handler;

    private Collider2D _currentCollider;

    /// <summary>
    /// The target collider last entered, stayed in or left.
    /// </summary>
    public Collider2D CurrentCollider
    {
        get { return _currentCollider; }
    }

    private bool IsValidTrigger(Collider2D other)
    {
        if (null == _handler || null == _drag || !_drag.isDragging || !_handler.IsTarget(other))
        {
            return false;
        }

        _currentCollider = other;
        return true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (IsValidTrigger(other))
        {
            _handler.TriggerEnter(this);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (IsValidTrigger(other))
        {
            _handler.TriggerStay(this);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (IsValidTrigger(other))
        {
            _handler.TriggerExit(this);
        }
    }
}
