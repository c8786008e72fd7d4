/*
 * Keeps at most one network-wait overlay alive through a static reference. Show creates the prefab
 * only when none exists, and Remove destroys it at once or after a delay. OnDestroy clears the
 * reference, so a later Show builds a fresh overlay.
 */
using UnityEngine;
using DG.Tweening;

// Singleton mode
public class NetLoading : MonoBehaviour
{
    static private NetLoading _instance = null;

    void Awake()
    {
        gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
    }

    static public void Show()
    {
        if (null != _instance)
        {
            return;
        }

        _instance = Instantiate(Resources.Load<NetLoading>("NetLoading"));
    }

    static public void Remove(float delay = 0)
    {
        if (null == _instance)
        {
            return;
        }

        if (delay > 0)
        {
            // Invoke finds the method by its name string, so renaming Dispose would stop the
            // delayed removal.
            _instance.Invoke("Dispose", delay);
        }
        else
        {
            _instance.Dispose();
        }
    }

    public void Dispose()
    {
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
