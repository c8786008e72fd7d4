/*
 * Waits until the end of the first frame, then spawns the LoadingDefault prefab and points it at
 * SceneHome.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SceneLaunchManager : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(StartGame());
    }

    void Update()
    {
        
    }

    IEnumerator StartGame()
    {
        yield return new WaitForEndOfFrame();
        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingDefault"));
        loading._nextSceneName = "SceneHome";
    }
}
