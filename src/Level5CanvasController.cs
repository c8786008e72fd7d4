/*
 * Drives the level's tool bench: mission objects start locked and are unlocked one at a time as
 * missions report done, and the bench slides between two pages with the arrow buttons. After each
 * tool reaction, the view controller calls ShowToolBenchAndCheckDone, which reshows the bench and
 * then runs the done check. Once every mission is done, the Next button appears half a second
 * later. Init has to run before play so that the model loads and only the first tool starts
 * unlocked.
 */
using UnityEngine;

using DG.Tweening;

public class Level5CanvasController : GameUICanvas
{
	[Space]
	public MissionController _missionController;
	public GameObject[] _arrayMissionObj;
	/// <summary>
	/// Index of the latest unlocked mission object; it starts at 0, so Init unlocks only the first
	/// one.
	/// </summary>
	int _bencToolUnlockIndex;

	[Space]
	public BenchController _benchController;
	public GameObject _btnBenchLeft;
	public GameObject _btnBenchRight;
	public RectTransform _benchTool;
	bool _isPageOne = true;

	[Space]
	public Level5ViewController _viewController;

	bool _isDone;

	public override void Init()
	{
		base.Init();
		InitTool();

		_viewController.InitModel();

		LockBenchTool();
		UnlockBenchTool(_bencToolUnlockIndex);
	}

	void InitTool()
	{
		_btnBenchLeft.SetActive(!_isPageOne);
		_btnBenchRight.SetActive(_isPageOne);
	}

	void LockBenchTool()
	{
		for (int i = 0; i < _arrayMissionObj.Length; i++)
		{
			RectTransform targetHandler = _arrayMissionObj[i].GetComponent<RectTransform>();
			_missionController.LockBenchTool(targetHandler);
		}
	}

	void UnlockBenchTool(int index)
	{
		// Indexes past the end of the array do nothing, so advancing beyond the last mission
		// unlocks nothing.
		if (index >= _arrayMissionObj.Length)
		{
			return;
		}

		RectTransform targetHandler = _arrayMissionObj[index].GetComponent<RectTransform>();
		_missionController.UnlockBenchTool(targetHandler);
	}

	bool _hasTipRight;
	void CheckToolDone()
	{
		for (int i = 0; i < _arrayMissionObj.Length; i++)
		{
			bool isDone = _missionController.CheckShowDoneMark(_arrayMissionObj[i]);

			if (isDone)
			{
				// Each mission found done advances the index and unlocks the next object; with
				// three objects and the index at 2, the increment gives 3, which UnlockBenchTool
				// ignores.
				UnlockBenchTool(++_bencToolUnlockIndex);
			}
		}

		// for tutor
		if (_missionController._currentMissionDone == 4 && !_hasTipRight)
		{
			_hasTipRight = true;
			OnClickBenchRight();
			return;
		}

		if (_missionController.IsAllMissionDone())
		{
			// _isDone stops repeated checks from scheduling more than one Next button.
			if (_isDone)
			{
				return;
			}

			_isDone = true;

			// next
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval(.5f);
			seq.AppendCallback(delegate
			{
				ShowBtnNext();
			});
		}
	}

	public void ShowToolBenchAndCheckDone()
	{
		_benchController.SetShowBenchWithCallback(true, delegate (bool isShow)
		{
			CheckToolDone();
		});
	}

	public void ShowToolBench(CallbackType.CallbackV callback = null)
	{
		_benchController.SetShowBenchWithCallback(true, delegate (bool isShow)
		{
			// Resets the arrow buttons to match the current page once the bench is shown.
			InitTool();

			if (callback != null)
			{
				callback();
			}
		}, 4);
	}

	// SnapUI
	public void OnClickBenchLeft()
	{
		if (_isPageOne)
		{
			return;
		}

		// block view
		ShowBlockView();

		// SetBtnInterface
		_btnBenchLeft.SetActive(false);
		_btnBenchRight.SetActive(true);
		_isPageOne = true;

		// Page one sits at x 0 and page two at -320; the view stays blocked until the 0.5 s slide
		// completes.
		_benchTool.DOAnchorPosX(0f, .5f, false).OnComplete(delegate {
			// unblock view
			HideBlockView();
		});
	}

	public void OnClickBenchRight()
	{
		if (!_isPageOne)
		{
			return;
		}

		// block view
		ShowBlockView();

		// SetBtnInterface
		_btnBenchLeft.SetActive(true);
		_btnBenchRight.SetActive(false);
		_isPageOne = false;

		_benchTool.DOAnchorPosX(-320f, .5f, false).OnComplete(delegate {
			// unblock view
			HideBlockView();
		});
	}
}
