/*
 * Runs the level-one makeover canvas. Init prepares the model, hands hair targets and blusher and
 * lip painters to their tools, lets EyeMakeupController wire the eye tools, and locks every
 * mission object except one. Each sidebar method hides the bench and opens its bar in the bench
 * callback. ShowToolBenchAndCheckDone reverses this and then calls CheckToolDone, which unlocks
 * further tools and, once every mission is done, shows the Next button after 0.5 s. OnClickNext
 * blocks the view, saves the model and raises OnAllDone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level1CanvasController : GameUICanvas
{
    #region Serialize Fields

    [Space]
    public MissionController _missionController;
    public GameObject[] _arrayMissionObj;
    /// <summary>
    /// Starts at 0 and is advanced only by CheckToolDone.
    /// </summary>
    private int _bencToolUnlockIndex;
    [Space]
    public BenchController _benchController;
    public SidebarController _sidebarController;

    [Space]
    public RectTransform _barItemHairStyle;
    public RectTransform _barItemHairColor;
    public RectTransform _barItemBlusher;
    public RectTransform _barItemLip;

    [Space]
    public Level1Model _modelHandler;
    public ToolHairStyle _toolHairStyle;
    public ToolHairColor _toolHairColor;
    public EyeMakeupController _eyeMakeupController;

    public ScribbleTool _toolBlusher;
    public ScribbleTool _toolLip;

    [Space]
    public GameObject _coverHair;
    public GameObject _coverEyeMakeup;
    public GameObject _coverBlusher;
    public GameObject _coverLip;

    [Space]
    public Image _tipFinger;
    public GameObject _paintProgress;
    public Image _paintProgressBar;

    /// <summary>
    /// Makes sure the Next button is scheduled only once, even if CheckToolDone runs again after
    /// every mission is done.
    /// </summary>
    private bool _isDone = false;

    #endregion

    #region Private Fields


    #endregion

    #region Unity Event

    public UnityEngine.Events.UnityEvent OnAllDone
    {
        get { return _onAllDone; }
    }

    [Space]
    [SerializeField]
    protected UnityEngine.Events.UnityEvent _onAllDone = new UnityEngine.Events.UnityEvent();

    #endregion

    #region Message Methods

    public override void Init()
    {
        base.Init();
        // Runs before InitTool, which reads the hair, painters and checkers from the model.
        _modelHandler.InitModel();

        this.InitTool();
        this.LockBenchTool();
        this.UnlockBenchTool(_bencToolUnlockIndex);
    }

    private void InitTool()
    {
        _toolHairStyle._target = _modelHandler.GetHair();
        _toolHairColor._target = _modelHandler.GetHair();

        // The eye controller gets the same model and does its own painter wiring and bench
        // locking.
        _eyeMakeupController.Init(_modelHandler);

        _toolBlusher._arrayPainter = new RenderTexturePainter[2];
        _toolBlusher.MainPainter = _modelHandler.GetBlusherColorMainPainter();
        _toolBlusher.TempPainter = _modelHandler.GetBlusherColorTempPainter();
        _toolBlusher._painterChecker = _modelHandler.GetBlusherColorPaintChecker();

        _toolLip._arrayPainter = new RenderTexturePainter[2];
        _toolLip.MainPainter = _modelHandler.GetLipColorMainPainter();
        _toolLip.TempPainter = _modelHandler.GetLipColorTempPainter();
        _toolLip._painterChecker = _modelHandler.GetLipColorPaintChecker();
    }

    void LockBenchTool()
    {
        for (int i = 0; i < _arrayMissionObj.Length; i++)
        {
            RectTransform toolRT = _arrayMissionObj[i].GetComponent<RectTransform>();
            _missionController.LockBenchTool(toolRT);
        }
    }

    void UnlockBenchTool(int index)
    {
        if (index >= _arrayMissionObj.Length)
        {
            return;
        }

        RectTransform toolRT = _arrayMissionObj[index].GetComponent<RectTransform>();
        _missionController.UnlockBenchTool(toolRT);
    }

    /// <summary>
    /// 检测工具是否完成，以此解锁下一个工具
    /// </summary>
    void CheckToolDone()
    {
        // Each mission that CheckShowDoneMark reports as done on this call advances the index by
        // one before unlocking. For example, with the index at 0, one reported mission unlocks
        // index 1. Indexes past the end are ignored by UnlockBenchTool.
        for (int i = 0; i < _arrayMissionObj.Length; i++)
        {
            bool isMissionDone = _missionController.CheckShowDoneMark(_arrayMissionObj[i]);
            if (isMissionDone)
            {
                UnlockBenchTool(++_bencToolUnlockIndex);
            }
        }

        if (_missionController.IsAllMissionDone())
        {
            // Once _isDone is set, later checks return here instead of scheduling another Next
            // button.
            if (_isDone)
            {
                return;
            }

            _isDone = true;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(() =>
            {
                ShowBtnNext();
            });
        }
    }

    #endregion

    #region Public Event

    public void OnClickNext()
    {
        ShowBlockView();

        _modelHandler.SaveModelInfo();

        OnAllDone.Invoke();
    }

    public void ShowToolBenchAndCheckDone()
    {
        // The callbacks nest so the sidebar finishes hiding before the bench shows, and the done
        // check runs only after the bench is up.
        _sidebarController.SetShowBarSimpleWithCallback(false, (bArgu)=>
        {
           _benchController.SetShowBenchWithCallback(true, (bool isShow) =>
            {
                CheckToolDone();
            });
        });

    }

    /// <summary>
    /// The callback is optional. The -1 is passed to the bench unchanged, as EyeMakeupController
    /// also does.
    /// </summary>
    public void ShowToolBench(CallbackType.CallbackV callback = null)
    {
        this._benchController.SetShowBenchWithCallback(true, (isShow) => {
            if (callback != null)
            {
                callback();
            }
        }, -1);
    }

    public void ShowHairStyleSidebar()
    {
        _benchController.SetShowBenchWithCallback(false, (bool isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemHairStyle);
        });
    }

    public void ShowHairColorSidebar()
    {
        _benchController.SetShowBenchWithCallback(false, (bool isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemHairColor);
        });
    }

    public void ShowBlusherSidebar()
    {
        _benchController.SetShowBenchWithCallback(false, (bool isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemBlusher);
        });
    }

    public void ShowLipSidebar()
    {
        _benchController.SetShowBenchWithCallback(false, (bool isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemLip);
        });
    }

    public void SetPaintProgressShow(bool isShow)
    {
        _paintProgress.SetActive(isShow);
    }

    /// <summary>
    /// fillAmount takes a fraction from 0 to 1, so 0.5 fills half the bar.
    /// </summary>
    public void SetPaintProgressBar(float percentage)
    {
        _paintProgressBar.fillAmount = percentage;
    }

    public void ShowTipEye()
    {
        Vector2 from, to;

        // The finger moves back and forth between two points that depend on the role: Ballet uses
        // (-110,107) to (-15,107), and every other role uses (43,39) to (131,107).
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            from = new Vector2(-110, 107);
            to = new Vector2(-15, 107);
        }
        else
        {
            from = new Vector2(43, 39);
            to = new Vector2(131, 107);
        }
        this.ShowTargetTipRT(_tipFinger, from, to, LoopType.Yoyo);
    }

    public void HideTipFinger()
    {
        this.HideTargetTipRT(_tipFinger);
    }

    #endregion

    public void FocusModel()
    {
        _modelHandler.FocusModel();
    }

    public void FocusModelHair()
    {
        _modelHandler.FocusHair();
    }

    public void FocusModelEye()
    {
        _modelHandler.FocusEye();
    }

    public void FocusModelBlusher()
    {
        _modelHandler.FocusBlusher();
    }

    public void FocusModelLip()
    {
        _modelHandler.FocusLip();
    }

}
