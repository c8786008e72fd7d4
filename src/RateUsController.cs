/*
 * Rate-us popup holding two frames. The Why button swaps the first frame and its button for the
 * second frame and the Not Now button, plays the open sound and replays a scale-in. Rate Us hands
 * off to the plugin manager.
 */
using UnityEngine;
using DG.Tweening;

public class RateUsController : BasePopupScene
{
    public GameObject _frame1;
    public GameObject _frame2;
    public GameObject _btnWhy;
    public GameObject _btnNotNow;

    protected override void Init()
    {
        base.Init();
    }

    public void OnClickWhy()
    {
        _frame1.SetActive(false);
        _frame2.SetActive(true);
        _btnWhy.SetActive(false);
        _btnNotNow.SetActive(true);
        AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_POPUP_OPEN);

        // From() makes the popup grow from half size back to its current scale over 0.5 seconds,
        // overshooting slightly.
        _popup.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).From().SetEase(Ease.OutBack).OnComplete(delegate() {
        });
    }

    public void OnClickRateUs()
    {
        PluginManager.Instance.RateUs();
    }
}
