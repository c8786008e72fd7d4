using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen (prefabs LoadingDefault and LoadingCustom): survives the scene change, notes
/// the scene it leaves and loads _nextSceneName; the next scene's GameSceneManager removes it.
/// </summary>
public class Loading : MonoBehaviour
{
    public string _nextSceneName;

    private static Loading _current;

    void Awake()
    {
        _current = this;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        GameManager.Instance.LastSceneType = LockManager.GetSceneType(SceneManager.GetActiveScene().name);
        StartCoroutine(LoadNextScene());
    }

    private IEnumerator LoadNextScene()
    {
        // One frame with the cover shown before the scene changes.
        yield return null;
        SceneManager.LoadScene(_nextSceneName);
    }

    public static void Remove()
    {
        if (null != _current)
        {
            Destroy(_current.gameObject);
        }
        _current = null;
    }
}
