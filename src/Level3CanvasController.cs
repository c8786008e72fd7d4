/*
 * Drives the stage-decoration step, built from a bench of mission tools and a sidebar that shows
 * one option bar at a time (music, backdrop, floor, soundbox, lighting). Init locks every tool and
 * then unlocks only the first. The bench and sidebar are swapped through their show/hide
 * callbacks, so each one opens only after the other has finished hiding. Each time the bench
 * reopens through ShowToolBenchAndCheckDone, finished missions unlock further tools. Once all
 * missions are done, the Next button appears, and OnClickNext saves the stage indexes held on
 * GameManager and raises OnAllDone.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class Level3CanvasController : GameUICanvas
{
    [Space]
    public MissionController _missionController;
    /// <summary>
    /// Mission entries in unlock order; an index into this array names the tool that
    /// UnlockBenchTool opens.
    /// </summary>
    public GameObject[] _arrayMissionObj;
    /// <summary>
    /// Index of the most recently unlocked mission tool; starting at 0 makes Init unlock the first
    /// entry.
    /// </summary>
    int _bencToolUnlockIndex = 0;

    [Space]
    public BenchController _benchController;
    public SidebarController _sidebarController;
    [Space]
    public RectTransform _barItemMusic;
    public RectTransform _barItemBackdrop;
    public RectTransform _barItemFloor;
    public RectTransform _barItemSoundbox;
    public RectTransform _barItemLighting;

    /// <summary>
    /// Set once all missions are done, so the Next button is scheduled only once even though
    /// CheckToolDone runs on every bench reopening.
    /// </summary>
    bool _isDone = false;

    [Space]
    [SerializeField]
    protected UnityEvent _onAllDone = new UnityEvent();
    public UnityEvent OnAllDone
    {
        get
        {
            return _onAllDone;
        }
    }

    #region ---------- Init ----------
    public override void Init()
    {
        base.Init();

        InitTool();

        // All tools are locked first, then only the entry at the current unlock index (0 on a
        // fresh instance) is opened.
        LockBenchTool();
        UnlockBenchTool(_bencToolUnlockIndex);
    }

    void InitTool()
    {
    }
    #endregion

    #region ---------- Load ----------
    public void PreloadAllBgMusic()
    {
        // Loads clips 1 to 6 from BgMusic/<role>/ and does not keep the returned clips;
        // ChangeMusic later plays paths built with the same pattern.
        const int amount = 6;
        for (int i=1; i<1+amount; ++i)
        {
            Resources.Load<AudioClip>(string.Format("BgMusic/{0}/{1}", GameManager.Instance.Role.ToString(), i));   
        }
    }
    #endregion

    #region ---------- Lock / Unlock ---------
    void LockBenchTool()
    {
        for (int i = 0; i < _arrayMissionObj.Length; ++i)
        {
            RectTransform missionStatusRT = _arrayMissionObj[i].GetComponent<RectTransform>();
            _missionController.LockBenchTool(missionStatusRT);
        }
    }
    void UnlockBenchTool(int index)
    {
        // Indexes past the end are ignored, so advancing beyond the last mission does nothing.
        if (index >= _arrayMissionObj.Length)
        {
            return;
        }

        RectTransform missionStatusRT = _arrayMissionObj[index].GetComponent<RectTransform>();
        _missionController.UnlockBenchTool(missionStatusRT);
    }
    #endregion

    #region ---------- Check Done ---------
    void CheckToolDone()
    {
        // Each mission reporting a shown done mark advances the unlock index and opens that entry.
        // For example, with the index at 0 and mission 0 done, the index becomes 1 and mission 1
        // is unlocked.
        for (int i=0; i<_arrayMissionObj.Length; ++i)
        {
            bool isShow = _missionController.CheckShowDoneMark(_arrayMissionObj[i]);
            if (isShow)
            {
                UnlockBenchTool(++_bencToolUnlockIndex);
            }
        }

        if (_missionController.IsAllMissionDone())
        {
            if (_isDone)
            {
                return;
            }

            _isDone = true;

            // The Next button appears half a second after completion is detected.
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.5f);
            s.AppendCallback(() =>
            {
                ShowBtnNext();
            });
        }
    }
    #endregion

    #region ---------- Bench / Bar ----------
    public void ShowToolBenchAndCheckDone()
    {
        // Hides the sidebar first, shows the bench only in its callback, and checks missions once
        // the bench is shown, so progress is evaluated on every return from a bar.
        _sidebarController.SetShowBarSimpleWithCallback(false, (bArgu) =>
        {
            _benchController.SetShowBenchWithCallback(true,
                (isShow) =>
                {
                    CheckToolDone();
                }
            );
        });
    }

    public void ShowToolBench(CallbackType.CallbackV callback = null)
    {
        _benchController.SetShowBenchWithCallback(true,
            (isShow) =>
            {
                if (null != callback)
                {
                    callback();
                }
            }
        );
    }

    public void ShowBarMusic()
    {
        // The bench is hidden before the music bar is shown; the other ShowBar methods follow the
        // same order with their own bar item.
        _benchController.SetShowBenchWithCallback(false, (isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemMusic, null);
        });
    }

    public void ShowBarBackdrop()
    {
        _benchController.SetShowBenchWithCallback(false, (isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemBackdrop, null);
        });
    }

    public void ShowBarFloor()
    {
        _benchController.SetShowBenchWithCallback(false, (isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemFloor, null);
        });
    }

    public void ShowBarSoundbox()
    {
        _benchController.SetShowBenchWithCallback(false, (isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemSoundbox, null);
        });
    }

    public void ShowBarLighting()
    {
        _benchController.SetShowBenchWithCallback(false, (isShow) =>
        {
            _sidebarController.SetShowBar(true, _barItemLighting, null);
        });
    }
    #endregion

    #region ---------- Mark Store ---------
    public void MarkDownBackdrop(int index)
    {
        // The MarkDown methods only record on GameManager; SaveStageData in OnClickNext persists
        // them.
        GameManager.Instance.StageBackdropIndex = index;
    }

    public void MarkDownFloor(int index)
    {
        GameManager.Instance.StageFloorIndex = index;
    }

    public void MarkDownMusic(int index)
    {
        GameManager.Instance.StageMusicIndex = index;
    }

    public void MarkDownSoundbox(int index)
    {
        GameManager.Instance.StageSoundboxIndex = index;
    }

    public void MarkDownLighting(int index)
    {
        GameManager.Instance.StageLightingIndex = index;
    }
    #endregion

    #region ---------- Event ----------
    public void OnClickNext()
    {
        // Input is blocked before saving and raising OnAllDone.
        ShowBlockView();

        GameManager.Instance.SaveStageData();

        OnAllDone.Invoke();
    }
    #endregion

    #region ---------- Tool Event ----------

    #region ----- Music -----
    public void ChangeMusic(int index)
    {
        // The index is recorded first, then BgMusic/<role>/<index> is played, so indexes 1 to 6
        // match the clips PreloadAllBgMusic loads.
        MarkDownMusic(index);

        string path = string.Format("BgMusic/{0}/{1}", GameManager.Instance.Role.ToString(), index);
        AudioManager.Instance.PlayBgMusic(path);
    }
    #endregion

    #endregion
}
