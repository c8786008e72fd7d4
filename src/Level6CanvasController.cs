/*
 * Runs a tapping mini-game. The bar slides in, the role dances random poses in a loop, and button
 * images appear one at a time at random markers until the player has made the required number of
 * successful taps. StartGame preloads every button image, then starts the pose loop, slides the
 * bar in and sets the flag that lets Update spawn buttons. Each spawned button reports success or
 * failure through its callback. Failure plays a fall animation; success advances the fill bar. On
 * the final success, the buttons are hidden, the bar retracts, effects play and the game-over
 * canvas opens.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

public class Level6CanvasController : GameUICanvas
{
    [Space] public Level6ViewController _viewController;

    [Space] public RectTransform _tapBtnParent;
    public RectTransform _targetPosParent;

    /// <summary>
    /// Shuffle bag of button image numbers that are not yet drawn; GetTapBtnName refills it with
    /// 1..11 when it is empty and removes one number per draw.
    /// </summary>
    private List<int> _listTapBtnIndex = new List<int>();
    private List<RectTransform> _listTargetPos = new List<RectTransform>();

    /// <summary>
    /// Successful taps needed to finish; UpdateProgress also divides by it to get the fill
    /// fraction.
    /// </summary>
    private int _REQUIRE_TAP_TIMES = 30;
    private int _currentTapTimes;

    private bool _startShowTapBtn;

    /// <summary>
    /// Randomly chosen delay before the next button and the time counted toward it; a zero maximum,
    /// as on the first frame after start, spawns a button at once.
    /// </summary>
    private float _waitTimeMax;
    private float _waitTimeCount;

    private float _waitTimeRangeMin = 1f;
    private float _waitTimeRangeMax = 2f;

    /// <summary>
    /// Shuffle bag of pose numbers 1..8; _lastPoseIndex holds the final pick of the previous round
    /// so that the next round does not start with the same pose.
    /// </summary>
    private List<int> _listPoseIndex = new List<int>();
    private int _lastPoseIndex = -1;

    private int _poseNumMax = 8;
    private int _poseNumMin = 1;

    private int _lastTapBtnIndex = -1;
    private int _tapBtnNumMax = 11;
    private int _tapBtnNumMin = 1;

    private bool _isDone;

    public RectTransform _pBar;

    private Vector2 _pBarPos;

    public Image _progressBar;

    public ParticleSystem _doneParticle;
    public AudioClip _doneSound;

    private void Update()
    {
        if (_isDone)
        {
            return;
        }

        if (!_startShowTapBtn)
        {
            return;
        }

        // Counts up to the chosen delay; once the delay has passed, a button is spawned and a new
        // delay is drawn.
        if (_waitTimeMax > 0 && _waitTimeCount < _waitTimeMax)
        {
            _waitTimeCount += Time.deltaTime;
            return;
        }

        NextTapBtn();

        // Float Random.Range, so the next gap lies between 1 and 2 seconds, for example 1.37.
        _waitTimeMax = Random.Range(_waitTimeRangeMin, _waitTimeRangeMax);
        _waitTimeCount = 0;
    }

    public override void Init()
    {
        base.Init();

        // Stores the on-screen bar position so StartGame can tween back to it and the finish step
        // can tween 200 units above it.
        _pBarPos = _pBar.anchoredPosition;

        // Parks the bar 200 units above its resting spot until StartGame slides it in.
        _pBar.anchoredPosition += new Vector2(0, 200);

        _startShowTapBtn = false;
    }

    public void InitModel(CallbackType.CallbackV callback)
    {
        _viewController.Init(callback);
    }

    public void StartGame()
    {
        //start布局上的bar入场
        ShowBlockView();
        // The bar and the spawning start only after every button image has been requested, so
        // buttons can pick up cached sprites.
        PreloadTapBtnImage(() =>
        {
            Sequence s = DOTween.Sequence();
            // The pose loop starts first, 0.5 s later the bar eases in over 0.3 s, and only after
            // that does Update begin spawning.
            s.AppendCallback(() => { PlayLoopPose(); });
            s.AppendInterval(0.5f);
            s.Append(_pBar.DOAnchorPos(_pBarPos, 0.3f).SetEase(Ease.OutBack));
            s.AppendCallback(() => { _startShowTapBtn = true; });
        });
    }

    /// <summary>
    /// Draws poses without repeats until all eight are used, then refills the bag. When the bag is
    /// full, the pick is redrawn while it equals the last pose of the previous round, so a round
    /// boundary never gives the same pose twice in a row.
    /// </summary>
    private int GetPoseIndex()
    {
        if (_listPoseIndex.Count == 0)
        {
            for (int i = _poseNumMin; i <= _poseNumMax; i++)
            {
                _listPoseIndex.Add(i);
            }
        }

        int index = Random.Range(0, _listPoseIndex.Count);

        // The bag is full only right after a refill, so the repeat check applies only to the first
        // draw of each round.
        if (_listPoseIndex.Count == _poseNumMax)
        {
            while (_listPoseIndex[index] == _lastPoseIndex)
            {
                index = Random.Range(0, _listPoseIndex.Count);
            }
        }

        int n = _listPoseIndex[index];
        _listPoseIndex.Remove(n);

        // Remembered only when the round empties, which is the value the next round's first draw
        // must avoid.
        if (_listPoseIndex.Count == 0)
        {
            _lastPoseIndex = n;
        }

        return n;
    }

    private void PlayLoopPose()
    {
        LoopPlayAnimation(GameManager.Instance.Role, GetPoseIndex(), () => { });
    }

    /// <summary>
    /// Chains itself. Each time an animation finishes, the next random pose plays, so the loop runs
    /// until another animation call takes over the role. The passed callback is only handed along
    /// and is never invoked.
    /// </summary>
    private void LoopPlayAnimation(GameManager.RoleType roleType, int poseIndex, CallbackType.CallbackV callback)
    {
        _viewController.PlayRoleAnimation(roleType, poseIndex, () =>
        {
            LoopPlayAnimation(roleType, GetPoseIndex(), callback);
        });
    }

    /// <summary>
    /// Clearing the bag makes the preload walk one full round of all eleven numbers.
    /// </summary>
    private void PreloadTapBtnImage(CallbackType.CallbackV callback)
    {
        _listTapBtnIndex.Clear();

        StartCoroutine(DoPreloadTapBtnImage(callback));
    }

    /// <summary>
    /// Loads one image per step, each after the end of a frame. The step repeats while numbers
    /// remain in the bag, whether the load succeeded or failed, and it calls the callback after the
    /// eleventh draw.
    /// </summary>
    private IEnumerator DoPreloadTapBtnImage(CallbackType.CallbackV callback)
    {
        yield return new WaitForEndOfFrame();

        string tapBtnName = GetTapBtnName();
        ResManager.Instance.LoadAsset(new ResManager.Asset(tapBtnName), obj =>
        {
            if (null != obj.sprite)
            {
                // Marks the loaded asset to be kept, so the later load in NextTapBtn for the same
                // path can reuse it.
                obj.cached = true;

                if (_listTapBtnIndex.Count > 0)
                {
                    StartCoroutine(DoPreloadTapBtnImage(callback));
                }
                else
                {
                    callback();
                }
            }
        }, obj =>
        {
            if (_listTapBtnIndex.Count > 0)
            {
                StartCoroutine(DoPreloadTapBtnImage(callback));
            }
            else
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Draws a button number from the shuffle bag, using the same no-repeat rule as GetPoseIndex,
    /// and maps it to a path. Numbers 1 to 3 are shared images. Numbers 4 to 11 map to the current
    /// role's folder as 1 to 8; for example, 5 gives Level6/TapBtn/&lt;Role&gt;/2.png.
    /// </summary>
    private string GetTapBtnName()
    {
        if (_listTapBtnIndex.Count == 0)
        {
            for (int i = _tapBtnNumMin; i <= _tapBtnNumMax; i++)
            {
                _listTapBtnIndex.Add(i);
            }
        }

        int index = Random.Range(0, _listTapBtnIndex.Count);

        if (_listTapBtnIndex.Count == _tapBtnNumMax)
        {
            while (_listTapBtnIndex[index] == _lastTapBtnIndex)
            {
                index = Random.Range(0, _listTapBtnIndex.Count);
            }
        }

        int n = _listTapBtnIndex[index];
        _listTapBtnIndex.Remove(n);
        if (_listTapBtnIndex.Count == 0)
        {
            _lastTapBtnIndex = n;
        }

        string path = string.Empty;
        if (n < 4)
        {
            path = string.Format("Level6/TapBtn/Other/{0}.png", n);
        }
        else
        {
            path = string.Format("Level6/TapBtn/{0}/{1}.png", GameManager.Instance.Role.ToString(), n - 3);
        }

        return path;
    }

    private RectTransform _lastTargetPos;

    /// <summary>
    /// Shuffle bag over the children of _targetPosParent. When the bag is full, the pick is redrawn
    /// while it equals the last marker of the previous round, so consecutive buttons at a round
    /// boundary do not share a spot.
    /// </summary>
    private RectTransform GetTargetPos()
    {
        if (_listTargetPos.Count == 0)
        {
            for (int i = 0; i < _targetPosParent.childCount; i++)
            {
                _listTargetPos.Add(_targetPosParent.GetChild(i).GetComponent<RectTransform>());
            }
        }

        int index = Random.Range(0, _listTargetPos.Count);

        if (_targetPosParent.childCount == _listTargetPos.Count)
        {
            while (_listTargetPos[index] == _lastTargetPos)
            {
                index = Random.Range(0, _listTargetPos.Count);
            }
        }

        RectTransform n = _listTargetPos[index];
        _listTargetPos.Remove(n);
        if (_listTargetPos.Count == 0)
        {
            _lastTargetPos = n;
        }

        return n;
    }

    /// <summary>
    /// Spawns one button, starts its image load and places it. It also wires the success or failure
    /// handling. The image appears, and the size is set to the sprite's native size, only when the
    /// load callback runs.
    /// </summary>
    private void NextTapBtn()
    {
        if (_isDone)
        {
            return;
        }

        DanceTapBtn btn = Instantiate(Resources.Load<DanceTapBtn>("Level6/TapBtn"));
        string path = GetTapBtnName();
        ResManager.Instance.LoadAsset(new ResManager.Asset(path), obj =>
        {
            if (null != obj.sprite)
            {
                obj.cached = true;
                btn.GetComponent<Image>().sprite = obj.sprite;
                btn.GetComponent<Image>().SetNativeSize();
            }
        }, obj => { });

        // SetParent keeps the world position by default, which can change localScale under a
        // scaled parent, so the prefab's scale is captured and restored afterward.
        Vector3 s = btn.GetComponent<RectTransform>().localScale;
        btn.GetComponent<RectTransform>().SetParent(_tapBtnParent);
        RectTransform targetPos = GetTargetPos();
        btn.transform.localPosition = Vector3.zero;
        // Copies the marker's anchoredPosition, so the button lands on the marker's spot inside
        // _tapBtnParent.
        btn.GetComponent<RectTransform>().anchoredPosition = targetPos.anchoredPosition;
        btn.GetComponent<RectTransform>().localScale = s;

        btn.IsDoneCallback = (isDone)=>
        {
            // A failed tap interrupts the pose loop with a failure animation, whose name depends
            // on whether the role is Ballet, and then restarts the loop with a fresh pose.
            if (!isDone)
            {
                _viewController.PlayRoleAnimationByName(GameManager.Instance.Role,
                    GameManager.Instance.Role == GameManager.RoleType.Ballet ? "fall" : "hiphop_lv4_shibai", () =>
                    {
                        PlayLoopPose();
                    });
            }
            else
            {
                // Taps on buttons still on screen after the finish are ignored, so the count stops
                // at the required number.
                if (_isDone)
                {
                    return;
                }

                _currentTapTimes++;
                // Equality rather than a greater-or-equal test is enough here, because the guard
                // above stops counting once _isDone is set.
                if (_currentTapTimes == _REQUIRE_TAP_TIMES)
                {
                    _isDone = true;

                    ShowBlockView();
                }

                UpdateProgress(() =>
                {
                    //全部完成后，pbar退下，
                    if (_isDone)
                    {
                        // Deactivates every spawned button that is still present so that nothing
                        // can be tapped after the finish.
                        for (int i = 0; i < _tapBtnParent.childCount; i++)
                        {
                            Transform child = _tapBtnParent.GetChild(i);
                            if (null != child)
                            {
                                child.gameObject.SetActive(false);
                            }
                        }

                        _pBar.DOAnchorPos(_pBarPos + new Vector2(0, 200), 0.3f).SetEase(Ease.InBack);

                        _viewController.GetSelectRole().DoDefaultAnim();

                        _doneParticle.Play();
                        AudioManager.Instance.PlaySoundEffect(_doneSound);

                        ShowGameOver();
                    }
                });
            }
        };

        // Hides the blocker shown in StartGame; it first runs when the first button appears.
        HideBlockView();
    }

    private void ShowGameOver()
    {
        GameOverController g = Instantiate(Resources.Load<GameOverController>("GameOverCanvas"))
            .GetComponent<GameOverController>();
    }

    /// <summary>
    /// Tweens the fill to taps / required over 1 s, for example 15 / 30 = 0.5, clamped at 1. DOKill
    /// cancels a fill tween that is still running without completing it, so its callback is dropped
    /// and only the latest tap's callback runs.
    /// </summary>
    private void UpdateProgress(CallbackType.CallbackV callback)
    {
        float percentage = _currentTapTimes * 1f / _REQUIRE_TAP_TIMES;
        if (percentage > 1)
        {
            percentage = 1;
        }

        _progressBar.DOKill();
        _progressBar.DOFillAmount(percentage, 1f).OnComplete(() => { callback(); });
    }
}
