using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a tool that may be locked: by purchase (_isLock, sold with the full unlock; a tap asks to buy)
/// or by order (SetToolLock, until the previous task is done). A locked tool cannot be dragged, nor tapped
/// while locked in order.
/// </summary>
public class LockItemKit : MonoBehaviour
{
    public bool _isLock;
    public GameObject _lockIcon;

    private bool _isToolLock;

    private static List<LockItemKit> _listKit = new List<LockItemKit>();

    /// <summary>
    /// Every live kit of the loaded scenes.
    /// </summary>
    public static List<LockItemKit> AllKits
    {
        get
        {
            _listKit.RemoveAll(kit => kit == null);
            return new List<LockItemKit>(_listKit);
        }
    }

    void Awake()
    {
        _listKit.Add(this);
        UpdateLockView();
    }

    void OnDestroy()
    {
        _listKit.Remove(this);
    }

    public bool IsLock()
    {
        return _isLock;
    }

    public void SetToolLock(bool isLock)
    {
        _isToolLock = isLock;
        UpdateLockView();
    }

    /// <summary>
    /// A tap on a locked item: asks to buy the full unlock, which unlocks every item on success.
    /// </summary>
    public void Unlock()
    {
        LockManager.Instance.BuyFullUnlock((bool isSuccess) =>
        {
            if (!isSuccess)
            {
                return;
            }

            foreach (LockItemKit kit in AllKits)
            {
                kit.CheckUnlock();
            }
        });
    }

    /// <summary>
    /// Drops the purchase lock once the full unlock is bought.
    /// </summary>
    public void CheckUnlock()
    {
        if (LockManager.Instance.IsFullUnlocked())
        {
            _isLock = false;
        }
        UpdateLockView();
    }

    private void UpdateLockView()
    {
        UGUIDrag drag = GetComponent<UGUIDrag>();
        if (null != drag)
        {
            drag.canDrag = !_isLock && !_isToolLock;
        }

        // A bench tool that is tapped (not dragged) cannot be tapped while locked in order.
        UnityEngine.UI.Button button = GetComponent<UnityEngine.UI.Button>();
        if (null != button)
        {
            button.interactable = !_isToolLock;
        }

        if (null != _lockIcon)
        {
            _lockIcon.SetActive(_isLock);
        }
    }
}
