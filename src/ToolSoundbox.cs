/*
 * Updates a left and right sprite for one sidebar choice. The left sprite loads through ResManager
 * first, and the right one loads only in its callback, so the caller's callback runs once after
 * both. Each side keeps its own last asset and disposes it as soon as a different one loads. Paths
 * come from separate left and right formats, optionally including the role name. Index 0 resets,
 * other indexes select and may play a random voice line, and both end in OnTriggerChangeDone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.Events;

public class ToolSoundbox : MonoBehaviour
{
    /// <summary>
    /// When true, each format receives the role name as {0} and the index as {1}; otherwise it
    /// receives the index alone as {0}.
    /// </summary>
    public bool _hasRoleCategory;
    public string _formatLeft = "{0}.png";
    public string _formatRight = "{0}.png";
    public SpriteRenderer _targetLeft;
    public SpriteRenderer _targetRight;

    public GameObject _particleChange;
    public bool _isAutoPlayRandomVO = true;

    /// <summary>
    /// Last asset per side, kept separately so a change on one side never disposes the other side's
    /// sprite.
    /// </summary>
    ResManager.Asset _lastAssetLeft;
    ResManager.Asset _lastAssetRight;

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
        // Reset loads index 0 on both sides without a voice line.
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

    public void UpdateToolSprite(int index, CallbackType.CallbackI callback = null)
    {
        // The left callback runs on success and failure alike, so the right side always loads and
        // the caller's callback runs once.
        UpdateTargetLeftSpriteByUrl(GetUrlByIndex(_formatLeft, index), index, (iArgu) =>
        {
            UpdateTargetRightSpriteByUrl(GetUrlByIndex(_formatRight, index), index, callback);
        });
    }

    protected virtual string GetUrlByIndex(string format, int index)
    {
        // Without role category and with the default format, index 2 gives 2.png; with role
        // category, a format needs {1} for the index to appear.
        string url = _hasRoleCategory ? string.Format(format, GameManager.Instance.Role.ToString(), index) : string.Format(format, index);
        return url;
    }

    public void UpdateTargetLeftSpriteByUrl(string url, int index, CallbackType.CallbackI callback = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(url),
            (obj) =>
            {
                if (null != obj.sprite)
                {
                    // With no transition to wait for, the previous asset is disposed before the
                    // new sprite is assigned.
                    if (null != _lastAssetLeft && _lastAssetLeft != obj)
                    {
                        _lastAssetLeft.cached = false;
                        ResManager.Instance.DisposeAsset(_lastAssetLeft);
                    }

                    obj.cached = true;
                    _lastAssetLeft = obj;

                    _targetLeft.enabled = true;
                    _targetLeft.sprite = obj.sprite;
                }

                // Also called when the asset has no sprite, in which case the left image keeps its
                // previous sprite.
                if (null != callback)
                {
                    callback(index);
                }
            },
            (obj) =>
            {
                // Failure hides only the left image; the right load still follows through the
                // callback.
                _targetLeft.enabled = false;

                if (null != callback)
                {
                    callback(index);
                }
            }
        );
    }

    public void UpdateTargetRightSpriteByUrl(string url, int index, CallbackType.CallbackI callback = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(url),
            (obj) =>
            {
                if (null != obj.sprite)
                {
                    // Same order as the left side, using the right target and its own last asset.
                    if (null != _lastAssetRight && _lastAssetRight != obj)
                    {
                        _lastAssetRight.cached = false;
                        ResManager.Instance.DisposeAsset(_lastAssetRight);
                    }

                    obj.cached = true;
                    _lastAssetRight = obj;

                    _targetRight.enabled = true;
                    _targetRight.sprite = obj.sprite;
                }

                if (null != callback)
                {
                    callback(index);
                }
            },
            (obj) =>
            {
                // Failure hides the right image and still completes the chain by calling back.
                _targetRight.enabled = false;

                if (null != callback)
                {
                    callback(index);
                }
            }
        );
    }
    #endregion
}
