/*
 * Runs the eye-makeup step with three tools: eyeshadow, eyebrow and eyelash. Init connects each
 * tool to the painters, checkers or target that the supplied Level1Model returns, then locks every
 * bench tool and unlocks the one at _bencToolUnlockIndex. Showing the bench selects eyeshadow and
 * fires the first tip, and hiding it stops eyeshadow and raises OnDone. Each Show...Bar method
 * opens its sidebar item and highlights background 0, 1 or 2. ToolActionDone unlocks the tool
 * after the one just finished and raises OnToolActionDone once the last one reports.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EyeMakeupController : MonoBehaviour
{
    #region Serialize Fields

    [Space]
    public MissionController _missionController;
    public BenchController _benchController;
    public SidebarController _sidebarController;

    [Space]
    public GameObject[] _arrayToolObj;
    /// <summary>
    /// Nothing in this class assigns this field, so it keeps its default of 0 and Init unlocks the
    /// first tool.
    /// </summary>
    private int _bencToolUnlockIndex;


    [Space]
    public RectTransform _barItemEyeshadow;
    public RectTransform _barItemEyebrow;
    public RectTransform _barItemEyelash;

    [Space]
    public ToolEyeshadow _toolEyeshadow;
    /// <summary>
    /// Set by ShowEyeshadowBar, so StopToolEyeshadow calls TriggerClickTool only while that
    /// selection is still active.
    /// </summary>
    private bool _isToolEyeshadowSelected = false;
    public ScribbleTool _toolEyebrow;
    public BaseSpriteUpdateTool _toolEyelash;

    [Space]
    public RectTransform[] _arrayToolBackground;

    [SerializeField]
    protected UnityEvent _onFirstTip = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onHideTip = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onToolActionDone = new UnityEvent();
    [SerializeField]
    protected UnityEvent _onDone = new UnityEvent();

    public UnityEvent OnFirstTip
    {
        get { return _onFirstTip; }
    }

    public UnityEvent OnHideTip
    {
        get { return _onHideTip; }
    }

    public UnityEvent OnToolActionDone
    {
        get { return _onToolActionDone; }
    }

    public UnityEvent OnDone
    {
        get { return _onDone; }
    }

    #endregion

    #region Private Fields


    #endregion

    #region Message In

    /// <summary>
    /// Each background shows its "Select" image at selectIndex and its "Normal" image everywhere
    /// else, so an index such as -1 leaves all of them on Normal. Every background needs children
    /// with those exact names and an Image, or Find returns null and the call throws.
    /// </summary>
    private void UpdateToolSelectState(int selectIndex)
    {
        for (int i = 0; i < _arrayToolBackground.Length; i++)
        {
            RectTransform rectItem = _arrayToolBackground[i];
            rectItem.Find("Normal").GetComponent<Image>().enabled = (selectIndex != i);
            rectItem.Find("Select").GetComponent<Image>().enabled = (selectIndex == i);
        }
    }

    #endregion

    #region Public Methods

    public void Init(Level1Model _modelHandler)
    {
        _isToolEyeshadowSelected = false;

        // The eyeshadow tool is used through its ScribbleTool component, and each scribble tool
        // gets a new two-slot painter array before its main and temp painters are assigned.
        ScribbleTool tool = this._toolEyeshadow.GetComponent<ScribbleTool>();
        tool._arrayPainter = new RenderTexturePainter[2];
        tool.MainPainter = _modelHandler.GetEyeshadowColorMainPainter();
        tool.TempPainter = _modelHandler.GetEyeshadowColorTempPainter();
        tool._painterChecker = _modelHandler.GetEyeshadowColorPaintChecker();

        _toolEyebrow._arrayPainter = new RenderTexturePainter[2];
        _toolEyebrow.MainPainter = _modelHandler.GetEyebrowMainPainter();
        _toolEyebrow.TempPainter = _modelHandler.GetEyebrowTempPainter();
        _toolEyebrow._painterChecker = _modelHandler.GetEyebrowPaintChecker();

        _toolEyelash._target = _modelHandler.GetEyelash();

        // The index that UpdateUniquePaintTexture reports back through the callback becomes the
        // tool's mark index.
        this._toolEyeshadow.UpdateUniquePaintTexture((int index) => 
        {
            this._toolEyeshadow.SetMarkIndex(index);
        });

        // Everything is locked first, so after the next call only the tool at _bencToolUnlockIndex
        // is usable.
        this.LockBenchTool();
        this.UnlockBenchTool(_bencToolUnlockIndex);
    }

    void LockBenchTool()
    {
        for (int i = 0; i < _arrayToolObj.Length; i++)
        {
            RectTransform toolRT = _arrayToolObj[i].GetComponent<RectTransform>();
            _missionController.LockBenchTool(toolRT);
        }
    }

    void UnlockBenchTool(int index)
    {
        // An index past the end is ignored, so unlocking beyond the last tool does nothing.
        if (index >= _arrayToolObj.Length)
        {
            return;
        }

        RectTransform toolRT = _arrayToolObj[index].GetComponent<RectTransform>();
        _missionController.UnlockBenchTool(toolRT);
    }

    #endregion

    #region Public Event

    /// <summary>
    /// OnHideTip fires at once when hiding. Everything else waits for the bench callback: on show
    /// it clicks the eyeshadow tool, opens its bar and fires the first tip; on hide it stops
    /// eyeshadow and raises OnDone.
    /// </summary>
    public void SetShowBenchBar(bool isShow)
    {
        if (!isShow)
        {
            OnHideTip.Invoke();
        }
        _benchController.SetShowBenchWithCallback(isShow, (bool argIsShow) =>
        {
            if (argIsShow)
            {
                this._toolEyeshadow.GetComponent<ScribbleTool>().TriggerClickTool();
                ShowEyeshadowBar();
                OnFirstTip.Invoke();
            }
            else
            {
                StopToolEyeshadow();
                OnDone.Invoke();
            }
        }, -1);
    }

    public void ShowEyeshadowBar()
    {
        OnHideTip.Invoke();

        // While eyeshadow is selected its icon stops receiving raycasts, and StopToolEyeshadow
        // turns them back on.
        _toolEyeshadow.GetComponent<Image>().raycastTarget = false;
        _isToolEyeshadowSelected = true;

        _sidebarController.SetShowBar(true, _barItemEyeshadow);
        UpdateToolSelectState(0);
    }

    public void StopToolEyeshadow()
    {
        // TriggerClickTool runs only if ShowEyeshadowBar set the flag, so calling this twice
        // clicks the tool at most once.
        if (_isToolEyeshadowSelected)
        {
            _toolEyeshadow.GetComponent<ScribbleTool>().TriggerClickTool();
        }
        _isToolEyeshadowSelected = false;
        _toolEyeshadow.GetComponent<Image>().raycastTarget = true;
    }

    public void ShowEyebrowBar()
    {
        OnHideTip.Invoke();
        StopToolEyeshadow();

        _sidebarController.SetShowBar(true, _barItemEyebrow);
        UpdateToolSelectState(1);
    }

    public void ShowEyelashBar()
    {
        OnHideTip.Invoke();
        StopToolEyeshadow();

        _sidebarController.SetShowBar(true, _barItemEyelash);
        UpdateToolSelectState(2);
    }

    /// <summary>
    /// Unlocks the tool after the one passed in. With three tools, finishing index 0 unlocks 1.
    /// Finishing index 2 gives 3, which equals Length, so OnToolActionDone fires and index 2 is
    /// unlocked again. A tool not in the array leaves the index at 0 and re-unlocks the first tool.
    /// </summary>
    public void ToolActionDone(GameObject tool)
    {
        int unlockIndex = 0;
        for (int i = 0; i < _arrayToolObj.Length; i++)
        {
            if (tool == _arrayToolObj[i])
            {
                unlockIndex = i + 1;
                break;
            }
        }

        if (unlockIndex == _arrayToolObj.Length)
        {
            OnToolActionDone.Invoke();
            unlockIndex = (_arrayToolObj.Length - 1);
        }

        UnlockBenchTool(unlockIndex);
    }

    #endregion
}
