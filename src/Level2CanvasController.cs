/*
 * Runs the level 2 canvas. Init sets up the view model, locks every mission tool and unlocks the
 * one at _bencToolUnlockIndex. The bench and the sidebar take turns: opening a bar first hides the
 * bench and shows the bar from the hide callback, while going back to the bench runs
 * CheckToolDone. Each shown done mark moves the unlock index forward, and the first time every
 * mission is done the voice plays and the Next button appears after 0.5 s. OnClickNext blocks
 * input, saves through the view controller and raises OnAllDone.
 */
using CallbackType;
using DG.Tweening;
using UnityEngine;

public class Level2CanvasController : GameUICanvas {

    [Space]
    public MissionController _missionController;
    public GameObject[] _arrayMissionObj;
    /// <summary>
    /// Index of the latest unlocked mission tool; it starts at 0 and only increases.
    /// </summary>
    private int _bencToolUnlockIndex;

    [Space]
    public BenchController _benchController;
    public SidebarController _sidebarController;
    [Space]
    public ResPreloadKit[] _arrayToolPreloadKit;

    [Space]
    public RectTransform _barItemTop;
    public RectTransform _barItemBottom;
    public RectTransform _barItemHeadwear;
    public RectTransform _barItemShoe;
    public RectTransform _barItemBracelet;

    [Space]
    public Level2ViewController _viewController;
    public AudioClip _allDoneVO;


    #region Data

    bool _isDone;

    #endregion

    [Space]
    [SerializeField]
    protected UnityEventV _onAllDone = new UnityEventV();
    public UnityEventV OnAllDone
    {
        get
        {
            return _onAllDone;
        }
    }

    public void UpdateToolPreloadPath()
    {
        for (int i = 0; i < _arrayToolPreloadKit.Length; i++) {
            ResPreloadKit kit = _arrayToolPreloadKit[i];
            // The url is overwritten with its formatted form, so its placeholder becomes the role
            // name and the kit keeps the role-specific path.
            kit._asset.url = string.Format(kit._asset.url, GameManager.Instance.Role.ToString());
        }
    }

    public override void Init()
    {
        base.Init();

        InitTool();

        _viewController.InitModel();

        // Every tool is locked first, so only the tool at the current index ends up unlocked.
        LockBenchTool();
        UnlockBenchTool(_bencToolUnlockIndex);
    }

    void InitTool()
    {
    }


    #region Locked BenchTools
    void LockBenchTool()
    {
        for (int i = 0; i < _arrayMissionObj.Length; i++) {
            RectTransform mission = _arrayMissionObj[i].GetComponent<RectTransform>();
            _missionController.LockBenchTool(mission);
        }
    }

    void UnlockBenchTool(int index)
    {
        // An index past the last mission is ignored, so the index can safely run beyond the array.
        if(index >= _arrayMissionObj.Length)
        {
            return;
        }
        RectTransform mission = _arrayMissionObj[index].GetComponent<RectTransform>();
        _missionController.UnlockBenchTool(mission);
    }

    void CheckToolDone()
    {
        // Each call advances the index once for every mission that CheckShowDoneMark reports as
        // shown. Starting from 0 with mission 0 done, the prefix increment unlocks mission 1.
        for (int i = 0; i < _arrayMissionObj.Length; i++) {
            bool isDoneMarkShow = _missionController.CheckShowDoneMark(_arrayMissionObj[i]);
            if(isDoneMarkShow)
            {
                UnlockBenchTool(++_bencToolUnlockIndex);
            }
        }

        if(_missionController.IsAllMissionDone())
        {
            // _isDone ensures the voice and the Next button are triggered only once, even if the
            // check runs again.
            if(_isDone)
            {
                return;
            }
            _isDone = true;

            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.5f);
            s.AppendCallback(()=>{
                AudioManager.Instance.PlaySoundEffect(_allDoneVO);
                ShowBtnNext();
            });
        }
    }
    #endregion



    #region Switch Sidebar

    public void ShowToolBenchAndCheckDone()
    {
        // Steps run in order: the sidebar hides, then the bench shows, then progress is checked,
        // each step starting from the previous step's callback.
        _sidebarController.SetShowBarSimpleWithCallback(false, delegate(bool bArgu)
        {
            _benchController.SetShowBenchWithCallback(true, delegate(bool isShow)
            {
                CheckToolDone();
            });
        });
    }

    public void ShowToolBench(CallbackV callback = null)
    {
        _benchController.SetShowBenchWithCallback(true, delegate(bool isShow)
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public void ShowBarTop()
    {
        _benchController.SetShowBenchWithCallback(false, delegate(bool isShow)
        {
            _sidebarController.SetShowBar(true, _barItemTop);
        });
    }

    public void ShowBarBottom()
    {
        _benchController.SetShowBenchWithCallback(false, delegate(bool isShow)
        {
            _sidebarController.SetShowBar(true, _barItemBottom);
        });
    }

    public void ShowBarHeadwear()
    {
        _benchController.SetShowBenchWithCallback(false, delegate(bool isShow)
        {
            _sidebarController.SetShowBar(true, _barItemHeadwear);
        });
    }

    public void ShowBarShoe()
    {
        _benchController.SetShowBenchWithCallback(false, delegate(bool isShow)
        {
            _sidebarController.SetShowBar(true, _barItemShoe);
        });
    }
    #endregion


    public void OnClickNext()
    {
        ShowBlockView();

        _viewController.SaveModelInfo();
        OnAllDone.Invoke();
    }

    bool _hasPlayFisrtVO;
    public void ManualHandleFirstVO()
    {
        // The first call passes 0 to PlayRandomSidebarSoundEffect, and every later call passes -1.
        if(!_hasPlayFisrtVO)
        {
            _hasPlayFisrtVO = true;
            GameManager.Instance.PlayRandomSidebarSoundEffect(0);
        }else{
            GameManager.Instance.PlayRandomSidebarSoundEffect(-1);
        }
    }

    public void ShowBarBracelet()
    {
        _benchController.SetShowBenchWithCallback(false, delegate(bool isShow)
        {
            _sidebarController.SetShowBar(true, _barItemBracelet);
        });
    }
}
