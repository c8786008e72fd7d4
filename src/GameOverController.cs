/*
 * Game-over popup that makes its preload URLs role-specific and moves the player to the next
 * scene. On Awake it fills each button preload URL template with the current role name, then runs
 * the base Awake. Init raises the passed-level index to at least 6 and flags the map to show
 * rate-us. Each button closes the popup and spawns a loading prefab aimed at a scene; the change
 * button first swaps the role.
 */
using UnityEngine;

public class GameOverController : BasePopupScene
{
    public ResPreloadKit[] _arrayBtnPreloadKit;

    protected override void Awake()
    {
        for (int k = 0; k < _arrayBtnPreloadKit.Length; k++)
        {
            var btnPreloadKit = _arrayBtnPreloadKit[k];
            // The role name fills the URL's format slot, so a template like "btn_{0}" becomes
            // "btn_Ballet" for the Ballet role.
            btnPreloadKit._asset.url = string.Format(btnPreloadKit._asset.url, GameManager.Instance.Role.ToString());
        }

        // Runs only after every URL has been formatted, so base setup reading the kits sees the
        // role-specific paths.
        base.Awake();
    }

    void InitPreload()
    {
    }

    protected override void Init()
    {
        base.Init();
        // This acts as a floor: an index of 3 becomes 6, while 9 stays 9.
        if (GameManager.Instance.RolePassedLevelIndex <= 6)
        {
            GameManager.Instance.RolePassedLevelIndex = 6;
        }

        GameManager.Instance._showRateUsOnMap = true;
    }

    public void OnClickToMatch()
    {
        Close();

        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneLevel4";
    }

    public void OnClickToMap()
    {
        Close();

        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }

    public void OnClickToChange()
    {
        Close();

        // Toggles the role: Ballet becomes Hiphop, and any other role becomes Ballet.
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            GameManager.Instance.Role = GameManager.RoleType.Hiphop;
        }
        else
        {
            GameManager.Instance.Role = GameManager.RoleType.Ballet;
        }

        // The role is already changed at this point, so the map loads with the new role.
        Loading loading = GameObject.Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loading._nextSceneName = "SceneMap";
    }
}
