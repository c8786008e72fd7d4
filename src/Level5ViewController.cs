/*
 * Shows the patient model for the level and plays its reactions to each tool. InitModel loads the
 * prefab for the current role and parks it off-screen until any ResPreloadManager on it finishes;
 * it then restores the position and starts the idle loops. Each Play…Anim method starts a one-shot
 * animation and registers a COMPLETE listener that removes itself. Where the tool has one, the
 * listener plays a done particle with a chime and waits a second before BackToNormal. BackToNormal
 * returns to idle, resets the view and hands control back to the canvas controller's done check.
 * The Focus methods pan and zoom the view onto a body area.
 */
using UnityEngine;

using DG.Tweening;
using DragonBones;

public class Level5ViewController : MonoBehaviour
{
	public Level5CanvasController _canvasController;

	public Transform _view;
	[Space]
	public Transform _modelParent;
	UnityArmatureComponent _model;
	[Space]
	public UnityArmatureComponent _bone;

	[Space]
	public AudioClip _iceBagEffect;

    [Space]
	public Particle2DSystem _doneHeatParticle;
	public Particle2DSystem _doneIceBagParticle;
	public Particle2DSystem _doneXRayParticle;
	public Particle2DSystem _doneHeartParticle;
	public Particle2DSystem _doneInjectParticle;

	/// <summary>
	/// Local position of the freshly instantiated model, kept so that PreLoadComplete can restore
	/// it after the off-screen wait.
	/// </summary>
	Vector3 _markPos = Vector3.zero;

	public void InitModel()
	{
		string path = string.Format("Level5/Model/{0}", GameManager.Instance.Role.ToString());
		GameObject modelRes = Resources.Load<GameObject>(path);

		// set position
		GameObject model = GameObject.Instantiate(modelRes);
		// Position and scale are read before SetParent, which keeps world values by default and so
		// changes the local ones; scale is re-applied right after, and position once preloading
		// ends.
		Vector3 startPos = model.transform.localPosition;
		_markPos = startPos;
		Vector3 localScale = model.transform.localScale;
		model.transform.SetParent(_modelParent);
		model.name = modelRes.name;
		// Parked at 2000, 2000 so the model stays out of sight while its resources preload.
		model.transform.localPosition = new Vector3(2000f, 2000f, 0f);
		model.transform.localScale = localScale;

		_model = model.GetComponent<UnityArmatureComponent>();

		// preload
		DoPreLoad();
	}

	void DoPreLoad()
	{
		ResPreloadManager resMgr = _model.GetComponent<ResPreloadManager>();

		// A model without a preload component goes straight to completion.
		if (null == resMgr)
		{
			PreLoadComplete();
			return;
		}

		resMgr.StartPreload(delegate {
            PreLoadComplete();
        });
    }

	void PreLoadComplete()
	{
		_model.transform.localPosition = _markPos;
        PlayDefaultAnim();
    }

	public void PlayDefaultAnim()
	{
		_model.animation.Play("huxi", -1);
		// The bone overlay gets a role-specific animation: ballet for Ballet, hiphop for every
		// other role.
		_bone.animation.Play(GameManager.Instance.Role == GameManager.RoleType.Ballet ? "ballet" : "hiphop", -1);
	}

	void CallbackPlayDefaultAnim(string type, EventObject eventObject)
	{
		// Each callback unsubscribes itself first, so it runs once and the COMPLETE event of a
		// later animation does not run it again.
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayDefaultAnim);
		PlayDefaultAnim();
	}

	public void PlayScarAnim()
	{
		// A play count of 1 lets the animation finish and raise COMPLETE, which leads back to
		// idle.
		_model.animation.Play("cotton", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayDefaultAnim);
	}

	void CallbackPlayHeatAnim(string type, EventObject eventObject)
	{
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayHeatAnim);
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate {
			_doneHeatParticle.Play();
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY, 1f);
		});
		seq.AppendInterval(1f);
		seq.AppendCallback(delegate {
			BackToNormal();
		});
	}

	public void PlayHeatAnim()
	{
		_model.animation.Play("thermometer", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayHeatAnim);
	}

	void CallbackPlayIceBagAnim(string type, EventObject eventObject)
	{
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayIceBagAnim);
		// Hides the slot named hot once the ice bag animation ends.
		_model.transform.Find("Slots").Find("hot").GetComponent<MeshRenderer>().enabled = false;
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate {
            _doneIceBagParticle.Play();
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY, 1f);
        });
        seq.AppendInterval(1f);
		seq.AppendCallback(delegate {
            BackToNormal();
        });
	}

	public void PlayIceBagAnim()
	{
		AudioManager.Instance.PlaySoundEffect(_iceBagEffect, 1f);
		_model.animation.Play("icebag", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayIceBagAnim);
	}

	void CallbackPlayXRayAnim(string type, EventObject eventObject)
	{
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayXRayAnim);
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate {
			_doneXRayParticle.Play();
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY, 1f);
		});
		seq.AppendInterval(1f);
		seq.AppendCallback(delegate {
			BackToNormal();
		});
	}

	public void PlayXRayAnim()
	{
		_model.animation.Play("happy", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayXRayAnim);
	}

	void CallbackPlayHeartAnim(string type, EventObject eventObject)
	{
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayHeartAnim);
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate {
			_doneHeartParticle.Play();
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY, 1f);
		});
		seq.AppendInterval(1f);
		seq.AppendCallback(delegate {
			BackToNormal();
		});
	}

	public void PlayHeartAnim()
	{
		// The heart and x-ray tools share the happy animation and differ only in the particle
		// played afterwards.
		_model.animation.Play("happy", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayHeartAnim);
	}

	void CallbackPlayPainfulAnim(string type, EventObject eventObject)
	{
		_model.RemoveEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayPainfulAnim);
		BackToNormal();
	}

	public void PlayPainfulAnim()
	{
		_model.animation.Play("syringes", 1);
        _model.AddEventListener(DragonBones.EventObject.COMPLETE, CallbackPlayPainfulAnim);
	}

	// for arm tool
	public void JustPlayPainfulAnim()
	{
		// Plays the injection reaction with no listener, so nothing follows by itself;
		// InjectToNormal runs the ending separately.
		_model.animation.Play("syringes", 1);
	}

	public void InjectToNormal()
	{
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(delegate {
			_doneInjectParticle.Play();
			AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY, 1f);
		});
		seq.AppendInterval(1f);
		seq.AppendCallback(delegate {
			BackToNormal();
		});
	}

	public void BackToNormal()
	{
		PlayDefaultAnim();
		FocusView();

		// Hands control back to the canvas, which reshows the bench and checks whether missions
		// are done.
		_canvasController.ShowToolBenchAndCheckDone();
	}

	// center 1f top 1.3f bottom 1.2f
	void FocusViewPart(Vector3 viewToPos, float viewToScale)
	{
		// Focus is judged by x scale alone: FocusBone (1.1) after FocusView (1.0) animates, but
		// FocusView at a scale already equal to 1 does nothing, even if the position differs.
		if (_view.localScale.x == viewToScale)
		{
			return;
		}

		// Move and scale run together over one second.
		Sequence seq = DOTween.Sequence();
		seq.Append(_view.DOLocalMove(viewToPos, 1f, false));
		seq.Join(_view.DOScale(new Vector3(viewToScale, viewToScale, 1f), 1f));
	}

	public void FocusView()
	{
		Vector3 viewToPos = Vector3.zero;
		float viewToScale = 1f;

		FocusViewPart(viewToPos, viewToScale);
	}

	public void FocusScar()
	{
		Vector3 viewToPos;
		float viewToScale;
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			// Both roles get the same offset and scale here.
			viewToPos = new Vector3(0f, -.98f, 0f);
			viewToScale = 1.2f;
		}
		else
		{
			viewToPos = new Vector3(0f, -.98f, 0f);
            viewToScale = 1.2f;
        }

		FocusViewPart(viewToPos, viewToScale);
	}

	public void FocusForehead()
	{
		Vector3 viewToPos;
		float viewToScale;
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			viewToPos = new Vector3(0f, -1.45f, 0f);
			viewToScale = 1.3f;
		}
		else
		{
			viewToPos = new Vector3(0f, -1.45f, 0f);
            viewToScale = 1.3f;
        }

		FocusViewPart(viewToPos, viewToScale);
	}

	public void FocusBone()
	{
		Vector3 viewToPos;
		float viewToScale;
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			viewToPos = new Vector3(0f, -.46f, 0f);
			viewToScale = 1.1f;
		}
		else
		{
			viewToPos = new Vector3(0f, -.46f, 0f);
            viewToScale = 1.1f;
        }

		FocusViewPart(viewToPos, viewToScale);
	}

	public void FocusHeart()
	{
		Vector3 viewToPos;
		float viewToScale;
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			viewToPos = new Vector3(0f, -.46f, 0f);
			viewToScale = 1.25f;
		}
		else
		{
			viewToPos = new Vector3(0f, -.46f, 0f);
            viewToScale = 1.25f;
        }

		FocusViewPart(viewToPos, viewToScale);
	}

	public void FocusArm()
	{
		Vector3 viewToPos;
		float viewToScale;
		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			viewToPos = new Vector3(-.74f, -1.06f, 0f);
			viewToScale = 1.23f;
		}
		else
		{
			viewToPos = new Vector3(-.74f, -1.06f, 0f);
            viewToScale = 1.23f;
        }

		FocusViewPart(viewToPos, viewToScale);
	}

    public void DoneScar(int index)
    {
        // Hides a wound slot by index; DoneScar(2) disables the renderer on slot hurt_2 under
        // Slots.
        string name = string.Format("hurt_{0}", index);
        _model.transform.Find("Slots").Find(name).GetComponent<MeshRenderer>().enabled = false;
    }
}
