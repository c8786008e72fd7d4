using UnityEngine;

/// <summary>
/// The scene's view of the purchases.
/// </summary>
public class LockItemHandler : MonoBehaviour
{
    /// <summary>
    /// Everything that can be bought is bought.
    /// </summary>
    public bool IsAllUnlock()
    {
        return LockManager.Instance.IsFullUnlocked();
    }
}
