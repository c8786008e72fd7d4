/*
 * Tracks progress through a fixed number of missions. MissionDone records each reporting object's
 * name once, advances the counter, tweens the progress bar fill, fires OnMilestone when the count
 * matches a milestone entry, and fires OnAllDone after a 2-second coroutine once the count equals
 * the total. CheckShowDoneMark relies on the same recorded names to add an animated done mark
 * beside an object and play the completion effect. The lock helpers dim or restore image colours
 * in a tool hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using CallbackType;
using DG.Tweening;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Names are stored instead of references, so two different objects with the same name count as
    /// one mission.
    /// </summary>
    private List<string> _listDoneObj = new List<string>();//接收过的任务物件

    public Image _progress;//进度条

    public int _totalMissionCount;//总任务数
    public int _currentMissionDone;//完成任务数
    /// <summary>
    /// Counts at which OnMilestone fires; the loop stops at the first match, so a duplicated entry
    /// still invokes only once.
    /// </summary>
    public int[] _arrayMilestone;

    /// <summary>
    /// Objects whose done mark appears without the particle and sound.
    /// </summary>
    public List<GameObject> _listNotAutoPlayDoneEffect = new List<GameObject>();//不播放完成特效的地方

    public ParticleSystem _missionDoneParticle;
    public AudioClip _missionDoneSound;//任务完成音效

    [SerializeField]
    protected UnityEvent _onAllDone = new UnityEvent();//Task-结束事件

    [SerializeField]
    protected CallbackType.UnityEventI _onMilestone = new CallbackType.UnityEventI();//任务进度达到标记位回调函数

    public UnityEvent OnAllDone
    {
        get
        {
            return _onAllDone;
        }
    }
    public CallbackType.UnityEventI OnMilestone
    {
        get
        {
            return _onMilestone;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }


    /// <summary>
    /// 播放任务完成效果（粒子、音效等）
    /// </summary>
    public void PlayMissionDoneEffect()
    {
        if (null != _missionDoneParticle)
        {
            _missionDoneParticle.Play();
        }

        if (null != _missionDoneSound)
        {
            AudioManager.Instance.PlaySoundEffect(_missionDoneSound, 1f, 0f);
        }
    }

    /// <summary>
    /// 更新进度条
    /// </summary>
    private void UpdateProgress()
    {
        // Keeps the fill within 0 to 1; a total of 0 never gets here, because MissionDone returns
        // early for totals below 1.
        if (_currentMissionDone < 0 || _currentMissionDone > _totalMissionCount)
            return;

        // The float multiply avoids integer division, e.g. 3 of 4 gives 0.75 instead of 0.
        float temp = _currentMissionDone * 1.0f / _totalMissionCount;
        // Killing the running tween stops overlapping completions from competing; the new 0.5s
        // tween starts from the current fill.
        _progress.DOKill();
        _progress.DOFillAmount(temp, 0.5f);
    }

    /// <summary>
    /// 接收任務物件事件
    /// </summary>
    public void MissionDone(GameObject markObject)
    {
        // With no missions configured, reports are ignored and nothing is recorded.
        if (_totalMissionCount < 1)
            return;

        string tempMarkObjectName = markObject.name;
        // A repeated name is ignored, so the counter never counts the same object twice.
        if (_listDoneObj.Contains(tempMarkObjectName))
            return;

        _listDoneObj.Add(tempMarkObjectName);
        _currentMissionDone++;
        UpdateProgress();

        if (null != _arrayMilestone && _arrayMilestone.Length > 0)
        {
            for (int i = 0; i < _arrayMilestone.Length; i++)
            {
                if (_currentMissionDone == _arrayMilestone[i])
                {
                    OnMilestone.Invoke(_currentMissionDone);
                    break;
                }
            }
        }

        // The counter only rises by one per new name, so equality with the total holds at most
        // once and the coroutine starts at most once.
        if (IsAllMissionDone())
        {
            StartCoroutine(DelayTriggerDone());
        }
    }

    /// <summary>
    /// 是否全部任務做完了
    /// </summary>
    public bool IsAllMissionDone()
    {
        if (_currentMissionDone == _totalMissionCount)
            return true;

        return false;
    }

    /// <summary>
    /// 檢查是否顯示完成標誌
    /// </summary>
    public bool CheckShowDoneMark(GameObject markObject)
    {
        Transform tempParent = markObject.transform.parent;
        string tempMarkObjectName = markObject.name;
        // The instance name is prefab name plus object name, e.g. "Lamp" gives
        // "MissionDoneMark_Lamp"; the Find below looks for it among the parent's children so a
        // second mark is not created.
        string tempPrefabPath = "MissionDoneMark";
        string tempNewName = string.Format("{0}_{1}", tempPrefabPath, tempMarkObjectName);
        // A mark is shown only for names already recorded by MissionDone and only when the parent
        // has no mark for that name yet.
        if (_listDoneObj.Contains(tempMarkObjectName) && null == tempParent.GetComponent<RectTransform>().Find(tempNewName))
        {
            RectTransform tempRectTemp = markObject.GetComponent<RectTransform>();

            RectTransform tempDoneMark = Instantiate(Resources.Load<RectTransform>(tempPrefabPath));
            tempDoneMark.gameObject.name = tempNewName;
            Vector2 tempOriginalAnchorPos = tempDoneMark.anchoredPosition;
            Vector3 tempOriginalScale = tempDoneMark.localScale;
            tempDoneMark.SetParent(tempParent);
            tempDoneMark.localPosition = Vector3.zero;
            // The mark sits at the object's anchored position, offset by the prefab's own anchored
            // position.
            tempDoneMark.anchoredPosition = tempOriginalAnchorPos + tempRectTemp.anchoredPosition;
            // Starting at zero scale lets the sequence grow the mark into view.
            tempDoneMark.localScale = Vector3.zero;

            if (!_listNotAutoPlayDoneEffect.Contains(markObject))
            {
                //播放完成特效
                PlayMissionDoneEffect();
            }

            // Six 0.2s steps (1.2s in total) pop the mark to its original scale plus 1.1, squash
            // and stretch it, then settle on the original x and y with z fixed at 1.
            Sequence tempActionSequence = DOTween.Sequence();
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x + 1.1f, tempOriginalScale.y + 1.1f, 1), 0.2f));
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x + 0.3f, tempOriginalScale.y - 0.1f, 1), 0.2f));
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x - 0.1f, tempOriginalScale.y + 0.3f, 1), 0.2f));
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x + 0.2f, tempOriginalScale.y, 1), 0.2f));
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x, tempOriginalScale.y + 0.1f, 1), 0.2f));
            tempActionSequence.Append(tempDoneMark.DOScale(new Vector3(tempOriginalScale.x, tempOriginalScale.y, 1), 0.2f));
            return true;
        }

        return false;
    }

    private IEnumerator DelayTriggerDone()
    {
        // OnAllDone listeners run 2 seconds after the last MissionDone, by which time the 0.5s
        // progress tween has ended.
        yield return new WaitForSeconds(2.0f);
        OnAllDone.Invoke();
    }

    #region 放大鏡
    public void SetBenchToolImageLock(Image target, bool isLock)
    {
        // Locked sets RGB to 0.5 and unlocked sets it to 1, keeping alpha; any earlier RGB tint is
        // overwritten.
        if (isLock)
        {
            float tempColorA = 0.5f;
            float tempColorACompare = target.GetComponent<Image>().color.a;
            target.GetComponent<Image>().color = new Color(tempColorA, tempColorA, tempColorA, tempColorACompare);
        }
        else
        {
            float tempColorA = 1.0f;
            float tempColorACompare = target.GetComponent<Image>().color.a;
            target.GetComponent<Image>().color = new Color(tempColorA, tempColorA, tempColorA, tempColorACompare);
        }
    }

    /// <summary>
    /// 工具列表加解鎖
    /// </summary>
    private void SetBenchToolLock(RectTransform tool, bool isLock)
    {
        if (null == tool)
            return;

        // A LockItemKit on the root tool also receives the lock state.
        if (null != tool.GetComponent<LockItemKit>())
        {
            tool.GetComponent<LockItemKit>().SetToolLock(isLock);
        }

        // Only direct children are tinted, plus the direct children of a child named "Tool";
        // deeper descendants and images without a sprite are left unchanged.
        for (int i = 0; i < tool.childCount; i++)
        {
            RectTransform tempTool = tool.GetChild(i).GetComponent<RectTransform>();

            if (tempTool.GetComponent<Image>() && null != tempTool.GetComponent<Image>().sprite)
            {
                SetBenchToolImageLock(tempTool.GetComponent<Image>(), isLock);
            }

            if (tempTool.gameObject.name == "Tool")
            {
                for (int j = 0; j < tempTool.childCount; j++)
                {
                    RectTransform tempTools = tempTool.GetChild(j).GetComponent<RectTransform>();
                    if (tempTools.GetComponent<Image>() && null != tempTools.GetComponent<Image>().sprite)
                    {
                        SetBenchToolImageLock(tempTools.GetComponent<Image>(), isLock);
                    }
                }
            }
        }
    }

    public void LockBenchTool(RectTransform tool)
    {
        SetBenchToolLock(tool, true);

    }

    public void UnlockBenchTool(RectTransform tool)
    {
        SetBenchToolLock(tool, false);
    }

    #endregion

}
