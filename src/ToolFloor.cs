/*
 * Swaps a floor image with a wipe. The new sprite is loaded through ResManager and filled into the
 * upper image over one second, then copied to the lower image while the upper one is hidden. The
 * previously shown asset stays until the wipe finishes and is then disposed. Clicks route to a
 * reset at index 0 or to a chosen item, and both report through OnTriggerChangeDone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.Events;

public class ToolFloor : MonoBehaviour
{
    /// <summary>
    /// Image path format; with the default, index 3 gives 3.png.
    /// </summary>
    public string _formatImage = "{0}.png";
    public Image _targetTop;
    public Image _targetBottom;

    public GameObject _particleChange;
    public bool _isAutoPlayRandomVO = true;

    /// <summary>
    /// Asset currently shown on the lower image; it is released when a different asset replaces it.
    /// </summary>
    ResManager.Asset _lastAsset;

    #region ---------- Init ----------
    [SerializeField]
    protected CallbackType.UnityEventI _onTriggerChangeDone = new CallbackType.UnityEventI();
    public CallbackType.UnityEventI OnTriggerChangeDone
    {
        get
        {
            return _onTriggerChangeDone;
        }
    }
    #endregion

    #region ---------- Unity ----------
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion

    #region ---------- Private ----------
    bool PlayParticle(GameObject obj)
    {
        if (null == obj)
        {
            return false;
        }

        if (obj.GetComponent<ParticleSystem>())
        {
            obj.GetComponent<ParticleSystem>().Play();
            return true;
        }
        else if (obj.GetComponent<Particle2DSystem>())
        {
            obj.GetComponent<Particle2DSystem>().Play();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Overridable; by default it plays a random voice line when enabled before raising
    /// OnTriggerChangeDone.
    /// </summary>
    protected virtual void SelectItem(int index)
    {
        UpdateToolSprite(index, (doneIndex) => 
        {
            if (_isAutoPlayRandomVO)
            {
                GameManager.Instance.PlayRandomSidebarSoundEffect(-1);
            }
            OnTriggerChangeDone.Invoke(doneIndex);
        });
    }

    protected virtual void SelectReset()
    {
        UpdateToolSprite(0, (doneIndex) =>
        {
            OnTriggerChangeDone.Invoke(doneIndex);
        });
    }
    #endregion

    #region ---------- Public ---------
    public void OnClickSidebarItem(int index)
    {
        if (PlayParticle(_particleChange))
        {
            AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY);
        }

        if (index == 0)
        {
            SelectReset();
        }
        else
        {
            SelectItem(index);
        }
    }

    /// <summary>
    /// Builds the path from a key instead of an index and reports index 0 to the callback.
    /// </summary>
    public void UpdateToolSprite(string key, CallbackType.CallbackI callback = null)
    {
        string url = string.Format(_formatImage, key);
        UpdateToolSpriteByUrl(url, 0, callback);
    }

    public void UpdateToolSprite(int index, CallbackType.CallbackI callback = null)
    {
        UpdateToolSpriteByUrl(GetUrlByIndex(index), index, callback);
    }

    /// <summary>
    /// Overridable to change how an index maps to a path.
    /// </summary>
    protected virtual string GetUrlByIndex(int index)
    {
        return string.Format(_formatImage, index);
    }

    public void UpdateToolSpriteByUrl(string url, int index, CallbackType.CallbackI callback = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(url),
            (obj) =>
            {
                if (null != obj.sprite)
                {
                    // The new asset is flagged cached; the flag is cleared on the old asset just
                    // before that one is disposed.
                    obj.cached = true;

                    _targetTop.enabled = true;
                    _targetBottom.enabled = true;
                    _targetTop.sprite = obj.sprite;
                    // The upper image starts empty and fills to full over one second while the
                    // lower image still holds the old sprite.
                    _targetTop.fillAmount = 0;
                    _targetTop.DOFillAmount(1, 1).OnComplete(() =>
                    {
                        _targetBottom.sprite = obj.sprite;
                        _targetTop.enabled = false;

                        // Disposal waits for the fill to end so the old sprite stays shown under
                        // the wipe; reselecting the same asset disposes nothing.
                        if(null != _lastAsset && _lastAsset != obj)
                        {
                            _lastAsset.cached = false;
                            ResManager.Instance.DisposeAsset(_lastAsset);
                        }

                        _lastAsset = obj;
                    });
                }

                // The callback runs right after the wipe starts, not when it ends, and also when
                // the loaded asset has no sprite.
                if (null != callback)
                {
                    callback(index);
                }
            },
            (obj) =>
            {
                // On load failure both images are hidden and the callback still runs, so listeners
                // are always notified.
                _targetTop.enabled = false;
                _targetBottom.enabled = false;

                if (null != callback)
                {
                    callback(index);
                }
            }
        );
    }
    #endregion
}
