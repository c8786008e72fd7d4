/*
 * Runs the map screen: two role models, a role toggle, and per-role rows of level entry buttons
 * whose children are tinted and made clickable by the saved count of passed levels. ShowModel
 * loads both models one after the other, then selects the role stored in GameManager; each
 * selection moves the toggle and then reveals the next locked entry with a color fade, particle
 * and sound. The block view covers input while models load, while the toggle moves, or while a
 * scene starts loading.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MapCanvasController : GameUICanvas 
{
    public enum SelectRole
    {
		Ballet,
        Hiphop,
    }

	[Space(10)]
	public RectTransform _switchImage;

	private SelectRole _selectRole;

	[Space(10)]
	public Transform _modelParent;

	private ModelHandler _ballet;
	private ModelHandler _hiphop;

	private Vector3 _waitPos = new Vector3(2000, 2000, 0);
	private Vector3 _balletPos = new Vector3(-1.9f, -4.26f, 0);
	private Vector3 _hiphopPos = new Vector3(-1.39f, -3.9f, 0);

	[Space(10)]
	public GameObject _balletBtn;
	public GameObject _hiphopBtn;

	public ParticleSystem _showEntryParticle;

	public override void Init()
	{
		base.Init();

		// Both rows are colored here; which row is visible is decided later by SelectBallet or
		// SelectHiphop.
		InitBtnEnabled(_balletBtn.GetComponent<RectTransform>(), GameManager.Instance.GetDataValue(GameManager.RoleType.Ballet, GameManager.ROLE_DATA.PASSED_LEVEL));
		InitBtnEnabled(_hiphopBtn.GetComponent<RectTransform>(),  GameManager.Instance.GetDataValue(GameManager.RoleType.Hiphop, GameManager.ROLE_DATA.PASSED_LEVEL));

        GameManager.Instance.SaveRoleData();
	}

    public void InitBtnEnabled(RectTransform btnParent, int passedLevel)
    {
        Color colorUnlock = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Color colorLock = new Color(0.31f, 0.31f, 0.31f, 1.0f);

        for(int i=0;i<btnParent.childCount;i++)
        {
            //解锁按钮
            RectTransform child = btnParent.GetChild(i).GetComponent<RectTransform>();
			// The first passedLevel children unlock; e.g. passedLevel 2 leaves children 0 and 1
			// white and greys child 2 onward at 0.31.
			bool unLock = i<passedLevel;

			Color nowColor = unLock ? colorUnlock : colorLock;

            //所有显示内容
            for(int j=0;j<child.childCount;j++)
            {
                Image img = child.GetChild(j).GetComponent<Image>();
                if(null != img)
                {
                    img.color = nowColor;

                    // Every Image is tinted, but only the one named "Btn" has raycastTarget
                    // switched, which is what makes the entry clickable.
                    if("Btn" == img.gameObject.name)
                    {
                        //按钮可用
                        img.raycastTarget = unLock;

                    }
                }
            }
        }
    }

	public void ShowEntry()
	{
        RectTransform btnParent;
		int passedLevel;

        if(SelectRole.Ballet == _selectRole)
        {
            btnParent = _balletBtn.GetComponent<RectTransform>();
			passedLevel = GameManager.Instance.GetDataValue(GameManager.RoleType.Ballet, GameManager.ROLE_DATA.PASSED_LEVEL);
        }
        else
        {
            btnParent = _hiphopBtn.GetComponent<RectTransform>();
			passedLevel = GameManager.Instance.GetDataValue(GameManager.RoleType.Hiphop, GameManager.ROLE_DATA.PASSED_LEVEL);
        }

        //全部入口已解锁
        if(passedLevel>= btnParent.childCount)
        {
            return;
        }

		//特效和入口动画
        Color colorEntryTo = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Color colorEntryFrom = new Color(0.31f, 0.31f, 0.31f, 1.0f);

        // The revealed entry is the one at index passedLevel, the first that InitBtnEnabled left
        // locked; e.g. passedLevel 2 fades child 2 from grey to white and makes it clickable. The
        // return above handles passedLevel at or past the child count, where no such child exists.
        RectTransform entry = btnParent.GetChild(passedLevel).GetComponent<RectTransform>();
        _showEntryParticle.GetComponent<RectTransform>().anchoredPosition = entry.anchoredPosition;

        //所有显示内容
        for(int j=0;j<entry.childCount;j++)
        {
            Image img = entry.GetChild(j).GetComponent<Image>();
            if(null != img)
            {
                img.color = colorEntryFrom;
                //显示特效
                img.DOColor(colorEntryTo, 1.2f).OnStart(()=>{ 
                    _showEntryParticle.Play();
                    AudioManager.Instance.PlaySoundEffect(GameResPath.SFX_SHINY);           
                });

                if("Btn" == img.gameObject.name)
                {
                    //按钮可用
                    img.raycastTarget = true;
                }
            }
        }
	}

	public void ShowModel(CallbackType.CallbackV callback = null)
    {
        ShowBlockView();

        // Hiphop is loaded only from Ballet's Init callback, so both models exist before either
        // Select method moves them.
        _ballet = InitModel(GameManager.RoleType.Ballet, 1f, 
        () =>{ 
            _hiphop = InitModel(GameManager.RoleType.Hiphop, 1f, ()=>{

                    if(GameManager.Instance.Role == GameManager.RoleType.Ballet)
                    {
                        // _selectRole is first set to the other role so the early-return guard in
                        // SelectBallet or SelectHiphop does not skip the selection.
                        _selectRole = SelectRole.Hiphop;
                        SelectBallet();
                    }
                    else
                    {
                        _selectRole = SelectRole.Ballet;
                        SelectHiphop();
                    }

                    // The block view is also hidden again when the selected role's toggle move
                    // completes.
                    HideBlockView();
                    if(null != callback)
                    {
                        callback();
                    }
                });
        });
    }

    /// <summary>
    /// Same loading steps as in the level 6 view: prefab from "ModelFull/&lt;role&gt;", parked at
    /// _waitPos, default animation once its Init callback fires.
    /// </summary>
    private ModelHandler InitModel(GameManager.RoleType roleType, float scale, CallbackType.CallbackV callback)
    {
        string modelPath = string.Format("ModelFull/{0}", roleType.ToString());
        GameObject obj = Resources.Load<GameObject>(modelPath);
        GameObject model = Instantiate(obj);
        model.transform.SetParent(_modelParent);
        model.name = obj.name;
		model.transform.localPosition = _waitPos;
		model.transform.localScale = new Vector3(scale, scale, 1);

        ModelHandler modelScript = model.GetComponent<ModelHandler>();
        modelScript.Init(() =>{ 
            modelScript.DoDefaultAnim();
            callback();
        });
        return modelScript;
    }

    public void OnClickSwitchRole()
    {
        // The block view is lifted only when the toggle move finishes, inside SelectBallet or
        // SelectHiphop.
        ShowBlockView();

        if(SelectRole.Ballet == _selectRole)
        {
            SelectHiphop();
        }
        else
        {
            SelectBallet();
        }
    }

	private void MoveSwitch(float toX, CallbackType.CallbackV callback)
	{

        // Killing running tweens first stops an earlier toggle move from still driving the
        // position.
        _switchImage.DOKill();
		//移动切换按钮
        _switchImage.DOAnchorPosX(toX, 0.2f).SetEase(Ease.Linear).OnComplete(()=>{
            callback();
        });
	}

    private void SelectBallet()
    {
        if(_selectRole == SelectRole.Ballet)
        {
            return;
        }

        // GameManager.Instance.Role is written here, and other scenes such as level 6 read it; the
        // unselected model is parked at _waitPos rather than hidden.
        GameManager.Instance.Role = GameManager.RoleType.Ballet;
        _selectRole = SelectRole.Ballet;

        _ballet.transform.localPosition = _balletPos;
        _hiphop.transform.localPosition = _waitPos;

        _balletBtn.SetActive(true);
		_hiphopBtn.SetActive(false);

        // Anchored x of the toggle image for Ballet; SelectHiphop uses 51.
        float toX = -49f;
        
		MoveSwitch(toX, ()=>{
            ShowEntry();
            HideBlockView();
		});
    }

    private void SelectHiphop()
    {
        if(_selectRole == SelectRole.Hiphop)
        {
            return;
        }

        GameManager.Instance.Role = GameManager.RoleType.Hiphop;
        _selectRole = SelectRole.Hiphop;

        _ballet.transform.localPosition = _waitPos;
        _hiphop.transform.localPosition = _hiphopPos;

        
		_balletBtn.SetActive(false);
		_hiphopBtn.SetActive(true);

		float toX = 51f;
        
		MoveSwitch(toX, ()=>{
            ShowEntry();
            HideBlockView();
		});
    }


    public void OnClickMakeup()
    {
        // Blocks input and starts loading a scene through a LoadingCustom instance; the block view
        // is not lifted in this method. This and the five handlers below differ only in the scene
        // name, SceneLevel1 through SceneLevel6.
        ShowBlockView();

        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel1";
    }

    public void OnClickDressup()
    {
        ShowBlockView();

        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel2";
    }

    public void OnClickStageDesign()
    {
        ShowBlockView();
        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel3";
    }

    public void OnClickSkillPractice()
    {
        ShowBlockView();

        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel4";
    }
    public void OnClickDoctor()
    {
        ShowBlockView();
        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel5";
    }

    public void OnClickGym()
    {
        ShowBlockView();
        Loading loader = Instantiate(Resources.Load<Loading>("LoadingCustom"));
        loader._nextSceneName = "SceneLevel6";
    }
}
