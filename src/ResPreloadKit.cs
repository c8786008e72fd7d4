using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads its asset and puts the sprite into the Image or SpriteRenderer beside it.
/// </summary>
public class ResPreloadKit : MonoBehaviour
{
    public ResManager.Asset _asset;

    /// <summary>
    /// done runs after the load, whether it found the asset or not.
    /// </summary>
    public void Load(CallbackType.CallbackV done)
    {
        ResManager.Instance.LoadAsset(_asset, (ResManager.Asset obj) =>
        {
            Image image = GetComponent<Image>();
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (null != image)
            {
                image.sprite = obj.sprite;
            }
            else if (null != spriteRenderer)
            {
                spriteRenderer.sprite = obj.sprite;
            }

            if (null != done)
            {
                done();
            }
        }, (ResManager.Asset obj) =>
        {
            if (null != done)
            {
                done();
            }
        });
    }
}
