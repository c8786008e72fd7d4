/*
 * Drives one tap target: unless SetTap is called within 2.2 seconds it shows "Miss", otherwise it
 * waits for OnTap and shows a random success tip. Either tip pops up, rises, and then destroys
 * itself and this button after reporting the result through IsDoneCallback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DanceTapBtn : MonoBehaviour 
{
	private CallbackType.CallbackB _isDoneCallback;
	/// <summary>
	/// Static, so successes on every button share one counter for muting the voice line.
	/// </summary>
	private static int _successSoundCount = 0;

	public GameObject _tapParticlePrefab;

	private Particle2DUGUI _tapParticle;

	private bool _hasTap;
	private bool _hasTapAnimDone;
	private bool _hasShowTip;

	private float _timeCount = 0f;
	private float _timeMax = 2.2f;

	public CallbackType.CallbackB IsDoneCallback
	{
		get{ return _isDoneCallback; }
		set{ _isDoneCallback = value; }
	}

	// Use this for initialization
	void Start () 
	{
		InitTapParticle();
	}

	// Update is called once per frame
	void Update () 
	{
		if(_hasShowTip)
		{
			return;
		}
		else
		{
			if(_hasTap)
			{
				if(_hasTapAnimDone)
				{
					ShowSuccess();
				}
			}
			else
			{
				_timeCount += Time.deltaTime;
				if(_timeCount > _timeMax)
				{
					ShowMiss();
				}
			}
		}
	}

	public void SetTap()
	{
		_hasTap = true;
		_tapParticle.Play();
	}

	public void OnTap()
	{
		_hasTapAnimDone = true;
	}

	private void ShowSuccess()
	{
		bool isMute = true;
		// Counter values before each success run 0,1,2,3,4: the fifth success is voiced and resets
		// the counter to 0, the ++ makes it 1, so after that every fourth success is voiced.
		if(_successSoundCount == 4)
		{
			isMute = false;
			_successSoundCount = 0;
		}

		_successSoundCount ++;


		string[] arrayTip = {"Good", "Cool", "Perfect"};
		int randIndex = Random.Range(0, arrayTip.Length);
		
		ShowTip(arrayTip[randIndex], () =>{

			// IsDoneCallback is invoked without a null check, so it must be assigned before the
			// tip animation finishes.
			IsDoneCallback(true);

		}, isMute);
	}

	private void ShowMiss()
	{
		ShowTip("Miss", () =>{

			IsDoneCallback(false);

		});
	}

	private void InitTapParticle()
	{
		// This local shadows the field, which is set only at the end; SetTap uses the field, so
		// Start must have run before SetTap.
		Particle2DUGUI _tapParticle = Instantiate(_tapParticlePrefab).GetComponent<Particle2DUGUI>();
		_tapParticle.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>().parent.parent.Find("Tip"));
		_tapParticle.transform.localPosition = Vector3.zero;
		_tapParticle.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
		_tapParticle.GetComponent<RectTransform>().localScale = Vector3.one;

		this._tapParticle = _tapParticle;
	}

	private void ShowTip(string tipName, CallbackType.CallbackV callback, bool isMute = false)
	{

		// Together with Update's early return, this flag limits each button to a single tip.
		if(_hasShowTip)
		{
			return;
		}

		_hasShowTip = true;

		GetComponent<UnityEngine.UI.Image>().enabled = false;

		RectTransform label_Tip = Instantiate(Resources.Load<RectTransform>(string.Format("Level6/Tip/{0}", tipName)));

		Vector3 scaleTo = label_Tip.localScale;

		label_Tip.SetParent(GetComponent<RectTransform>().parent.parent.Find("Tip"));
		label_Tip.transform.localPosition = Vector3.zero;
		label_Tip.anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
		label_Tip.localScale = Vector3.zero;

		if(!isMute)
		{
			AudioManager.Instance.PlaySoundEffect(string.Format("Level6/TapVO/{0}", tipName));
		}

		label_Tip.DOScale(scaleTo, 0.5f).SetEase(Ease.OutBack);
		label_Tip.DOAnchorPosY(140, 1f).SetRelative().OnComplete(()=>{
			
			DestroyImmediate(label_Tip.gameObject, true);
			callback();
			DestroyImmediate(this.gameObject, true);
		});
	}
}
