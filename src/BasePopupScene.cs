using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the popups: loads the popup's preload kits, pops _popup in and, on Close, out.
/// </summary>
public class BasePopupScene : MonoBehaviour
{
    public RectTransform _popup;

    protected virtual void Awake()
    {
        // Kits load here, after a subclass's Awake has filled in their urls.
        foreach (ResPreloadKit kit in GetComponentsInChildren<ResPreloadKit>(true))
        {
            kit.Load(null);
        }

        Init();
    }

    protected virtual void Init()
    {
        _popup.localScale = Vector3.zero;
        _popup.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_POPUP_OPEN);
    }

    public void Close()
    {
        _popup.DOKill();
        _popup.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
