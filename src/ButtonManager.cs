using UnityEngine;

/// <summary>
/// The scene's corner buttons and the popups they open.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    public RectTransform _btnPrivacyPolicy;
    public RectTransform _btnFacebook;
    public RectTransform _btnMute;
    public RectTransform _btnShop;
    public RectTransform _btnRateUs;

    public void RateUsOnClick()
    {
        Instantiate(Resources.Load<RateUsController>("RateUs"));
    }

    /// <summary>
    /// The levels' map button: asks whether to go back to the map.
    /// </summary>
    public void OnClickMap()
    {
        Instantiate(Resources.Load<TipToMapController>("TipToMap"));
    }
}
