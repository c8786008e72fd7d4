/*
 * Swaps the sprite on a SpriteRenderer when a sidebar item is picked. OnClickSidebarItem plays an
 * optional change particle, then sends index 0 to SelectReset and other indexes to SelectItem.
 * Both reach UpdateToolSprite, which builds a resource path from _formatImage and loads it through
 * ResManager. A successful load marks the new asset cached, disposes the one it replaces and
 * tracks it in _lastAsset; a failed load hides the renderer. Either way the callback receives the
 * index, so OnTriggerChangeDone fires on success and on failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseSpriteUpdateTool : CollisionTriggerHandler
{
	public bool _hasRoleCategory;
	public SpriteRenderer _target;
	public GameObject _particleChange;

	/// <summary>
	/// The asset now on screen, kept so it can be un-cached and disposed once a different asset
	/// replaces it.
	/// </summary>
	private ResManager.Asset _lastAsset;

	/// <summary>
	/// With _hasRoleCategory the role string fills {0} and the index fills {1}, so the format needs
	/// {1} to vary by index; otherwise the index fills {0}, e.g. index 3 gives "3.png".
	/// </summary>
	public string _formatImage = "{0}.png";

    [SerializeField]
    protected CallbackType.UnityEventI _onTriggerChangeDone = new CallbackType.UnityEventI();

    public CallbackType.UnityEventI OnTriggerChangeDone {get {return _onTriggerChangeDone;}}
    public bool _isAutoPlayRandomVO = true;

    void Start()
    {
    }

    void Update()
    {
    }

    protected override void OnChangeAction()
    {
        base.OnChangeAction();

        // Turns the renderer back on after the base handling, undoing the hide that a failed load
        // leaves behind.
        _target.enabled = true;
    }


	/// <summary>
	/// Returns true only when obj has a ParticleSystem or a Particle2DSystem and Play was called;
	/// ParticleSystem is checked first.
	/// </summary>
	bool PlayParticle(GameObject obj)
	{
		if(null == obj)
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
	    // The lambda runs after the load succeeds or fails, optionally plays a random sidebar
	    // sound, then passes the index on to listeners.
	    UpdateToolSprite(index, (doneIndex)=> {if(_isAutoPlayRandomVO){GameManager.Instance.PlayRandomSidebarSoundEffect(-1);};OnTriggerChangeDone.Invoke(doneIndex);});
   	}

	protected virtual void SelectReset()
	{
        // Reset loads index 0 and skips the random sound.
        UpdateToolSprite(0, (doneIndex)=>OnTriggerChangeDone.Invoke(doneIndex));
	}


	public void OnClickSidebarItem(int index)
	{
		// The shiny sound plays only when a particle actually started.
		if(PlayParticle(_particleChange))
		{
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY);
		}

		if(0 == index)
		{
			SelectReset();
		}
		else
		{
			SelectItem(index);
		}
	}

	public void UpdateToolSprite(string key, CallbackType.CallbackI callback = null)
	{
		// Loads by key rather than index, so the callback always receives 0.
		string url = string.Format (_formatImage, key);
		UpdateToolSpriteByUrl (url, 0, callback);
	}

	public void UpdateToolSprite(int index, CallbackType.CallbackI callback = null)
	{
		string url = GetUrlByIndex (index);
		UpdateToolSpriteByUrl (url, index, callback);
	}

	protected virtual string GetUrlByIndex(int index)
	{
		string url = _hasRoleCategory ? string.Format(_formatImage, GameManager.Instance.Role.ToString(), index) : string.Format(_formatImage, index);
		return url;
	}

	public void UpdateToolSpriteByUrl(string url, int index, CallbackType.CallbackI callback = null)
	{
		ResManager.Instance.LoadAsset (new ResManager.Asset(url, ResManager.AssetType.Sprite, ResManager.AssetPath.Resources, false), (ResManager.Asset obj) => 
			{
			if(null != obj.sprite)
			{
				//cache
				if(null != _lastAsset && _lastAsset != obj)
				{
					_lastAsset.cached = false;
					ResManager.Instance.DisposeAsset(_lastAsset);
				}

				obj.cached = true;
				_lastAsset = obj;

				_target.enabled = true;
				_target.sprite = obj.sprite;
			}

			//callback
			if(null != callback)
			{
				callback(index);
			}

		}, (ResManager.Asset obj) =>
			{
				// Failure hides the renderer but leaves _lastAsset alone; the callback still runs
				// so listeners always hear back.
				_target.enabled = false;

				if(null != callback)
				{
					callback(index);
				}
		});
	}
}
