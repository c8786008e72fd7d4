using UnityEngine;

/// <summary>
/// Loads every ResPreloadKit below it, one after another, then calls back.
/// </summary>
public class ResPreloadManager : MonoBehaviour
{
    public void StartPreload(CallbackType.CallbackV callback)
    {
        LoadNext(GetComponentsInChildren<ResPreloadKit>(true), 0, callback);
    }

    private void LoadNext(ResPreloadKit[] arrayKit, int index, CallbackType.CallbackV callback)
    {
        if (index >= arrayKit.Length)
        {
            if (null != callback)
            {
                callback();
            }
            return;
        }

        arrayKit[index].Load(() =>
        {
            LoadNext(arrayKit, index + 1, callback);
        });
    }
}
