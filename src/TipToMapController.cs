/*
 * Popup whose Yes button closes it and starts the custom loading screen bound for the map scene.
 */
using UnityEngine;
using DG.Tweening;

public class TipToMapController : BasePopupScene
{
    protected override void Init()
    {
        base.Init();
    }

    public void OnClickYes()
    {
        Close();
        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }
}
