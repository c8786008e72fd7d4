/*
 * Builds the opening screen. It loads the MC, Ballet and Hiphop models one after another, then
 * reveals them together and plays a staggered intro with tips. It records the player's role
 * choice. Each model is created off by _preloadWaitOffset and moved back only after all three have
 * finished Init.
 */
using UnityEngine;
using DG.Tweening;

public class OpeningCanvasController : GameUICanvas 
{
	// model
	[Space]
	public Transform _modelParent;

	public BaseModelHandler _mc;
	private ModelHandler _ballet;
	private ModelHandler _hiphop;
	public AudioClip _mcVO;

	// select
	[Space]
	public Transform _selectArea;
	public RectTransform _tipBallet;
	public RectTransform _tipHiphop;


	/// <summary>
	/// Models start at their target position minus this offset and get it added back once all are
	/// ready. Any change must keep the two steps matched.
	/// </summary>
	private Vector3 _preloadWaitOffset = new Vector3(2000, 2000, 0);

	public override void Init ()
	{
		base.Init ();
		// The tips start invisible so the intro sequence can pop them in with a scale tween.
		_tipBallet.localScale = Vector3.zero;
		_tipHiphop.localScale = Vector3.zero;
	}

	public void ShowModel(CallbackType.CallbackV callback = null)
	{
		// Each model starts loading only in the previous one's Init callback, so the innermost
		// block runs after all three are ready.
		_mc = InitModel("MC", new Vector3(0, -1.86f, 0), 0.6f, () => 
		{
			_ballet = InitModel("Ballet", new Vector3(-3.02f, -3.93f, 0), 0.8f, () => 
			{
                _hiphop = InitModel("Hiphop", new Vector3(0.57f, -3.73f, 0), 0.8f, () =>
                {
                    // A value of 20 draws the dancers above the MC, which uses 10.
                    _mc.SetOrderInLayer(10);
                    _ballet.SetOrderInLayer(20);
                    _hiphop.SetOrderInLayer(20);

                    _ballet.transform.localPosition += _preloadWaitOffset;
                    _hiphop.transform.localPosition += _preloadWaitOffset;
                    _mc.transform.localPosition += _preloadWaitOffset;

					_mc.PlayAnimtion("huxi");
					_ballet.DoDefaultAnim();
					_hiphop.DoDefaultAnim();

					// Beats come every 0.5 s. They are the MC story with voice-over, then the
					// Ballet tip and animation, then the Hiphop tip and animation. Each animation
					// returns to its idle loop when it ends.
					Sequence _seq = DOTween.Sequence();
					_seq.AppendInterval(0.5f);
					_seq.AppendCallback(()=>
						{
							_mc.PlayAnimtion("story", () =>
								{
									_mc.PlayAnimtion("huxi");
								});
							AudioManager.Instance.PlaySoundEffect(_mcVO);
						});
					_seq.AppendInterval(0.5f);
					_seq.AppendCallback(()=>
						{
							_tipBallet.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
							_ballet.PlayAnimtion("am7", () => 
								{
									_ballet.DoDefaultAnim();
								});
						});
					_seq.AppendInterval(0.5f);
					_seq.AppendCallback(()=>
						{
							_tipHiphop.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
							_hiphop.PlayAnimtion("hiphop_2", () => 
								{
									_hiphop.DoDefaultAnim();
								});
						});
					// Runs right after the sequence is built, not when it finishes.
					if (callback != null)
					{
						callback();
					}
				}).GetComponent<ModelHandler>();
			}).GetComponent<ModelHandler>();
		});
	}

	/// <summary>
	/// Loads the prefab from Resources "ModelFull/&lt;roleName&gt;" under _modelParent with uniform
	/// x/y scale. Init's callback is forwarded to the caller.
	/// </summary>
	private BaseModelHandler InitModel(string roleName, Vector3 pos, float scale, CallbackType.CallbackV callback)
	{
		string url = string.Format("ModelFull/{0}", roleName);
		GameObject prefab = Resources.Load<GameObject>(url);
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(_modelParent);
		go.name = prefab.name;
		go.transform.localPosition = pos - _preloadWaitOffset;
		go.transform.localScale = new Vector3(scale, scale, 1);

		BaseModelHandler model = go.GetComponent<BaseModelHandler>();
		model.Init(()=>
			{
				callback();
			});

		return model;
	}

	public void SelectBallet()
	{
		ShowBtnNext();

		GameManager.Instance.Role = GameManager.RoleType.Ballet;

		// Moves the selection marker under the chosen model. Hiphop uses the mirrored x position.
		_selectArea.localPosition = new Vector3(-1.53f, -3.37f, 0);
	}

	public void SelectHiphop()
	{
		ShowBtnNext();

		GameManager.Instance.Role = GameManager.RoleType.Hiphop;

		_selectArea.localPosition = new Vector3(1.5f, -3.37f, 0);
	}
}
