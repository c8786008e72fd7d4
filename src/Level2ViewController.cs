/*
 * Loads the current role's full-body model from Resources, parents it under _modelParent, and
 * keeps it shifted out of view until its ModelHandler finishes initialising. Once the handler is
 * ready, the code binds the five clothing tools to the model and starts its default animation. The
 * Focus methods tween _view to a per-part position and scale. ShowChangeAnim plays a role-specific
 * dress-up clip and needs InitModel to have run first. The MarkDown methods keep the chosen
 * clothing indexes on GameManager until SaveModelInfo persists them.
 */
using UnityEngine;
using DG.Tweening;

public class Level2ViewController : MonoBehaviour
{
    public Transform _modelParent;
    public ModelHandler _tempModel;
    public Transform _view;

    ModelHandler _model;

    [Space]
    public ToolChangeCloth _toolTop;
    public ToolChangeCloth _toolBottom;
    public ToolChangeCloth _toolHeadwear;
    public ToolChangeCloth _toolShoe;
    public ToolChangeCloth _toolBracelet;

    /// <summary>
    /// Shift applied while the model loads: subtracted in InitModel and added back in
    /// ModelLoadComplete, so both places must use this same value or the model ends up displaced.
    /// </summary>
    Vector3 _preloadWaitOffset = new Vector3(2000, 2000, 0);

    public void InitModel()
    {
        string path = string.Format("ModelFull/{0}", GameManager.Instance.Role.ToString());
        GameObject obj = Resources.Load<GameObject>(path);
        GameObject model = Instantiate(obj);
        // Local position and scale are read before SetParent and reapplied after it, because
        // SetParent keeps the world transform and would otherwise change these local values under
        // the new parent.
        Vector3 localPos = model.transform.localPosition;
        Vector3 localScale = model.transform.localScale;
        model.transform.SetParent(_modelParent);
        model.name = obj.name;

        // Moves the model 2000 units left and down from its prefab position so it stays out of
        // view while ModelHandler.Init runs.
        model.transform.localPosition = localPos - _preloadWaitOffset;
        model.transform.localScale = localScale;
        _model = model.GetComponent<ModelHandler>();

        // Tools are bound before the model is moved back, so clothing changes are possible as soon
        // as the model appears.
        _model.Init(() =>
        {
            InitTool();
            ModelLoadComplete();
        });
    }

    void InitTool()
    {
        // Each tool gets the same model and its own cloth type, which decides the slot its sidebar
        // clicks change.
        _toolTop.Init(_model, ModelHandler.CLOTH_TYPE.TOP);
        _toolBottom.Init(_model, ModelHandler.CLOTH_TYPE.BOTTOM);
        _toolHeadwear.Init(_model, ModelHandler.CLOTH_TYPE.HEADWEAR);
        _toolShoe.Init(_model, ModelHandler.CLOTH_TYPE.SHOE);
        _toolBracelet.Init(_model, ModelHandler.CLOTH_TYPE.BRACELET);
    }

	void ModelLoadComplete()
	{
        _model.transform.localPosition += _preloadWaitOffset;
        _model.DoDefaultAnim();
	}

    /// <summary>
    /// Skips the tween when the view's x scale already equals the target. Every focus target below
    /// has a different scale, so a match means that part is already framed; for example, a second
    /// FocusTop call at scale 1.25 does nothing. Otherwise position and scale tween together over
    /// one second.
    /// </summary>
    void FocusViewPart(Vector3 viewToPos, float viewToScale)
    {
        if (_view.localScale.x == viewToScale)
            return;

        Sequence seq = DOTween.Sequence();
        seq.Append(_view.DOLocalMove(viewToPos, 1));
        seq.Join(_view.DOScale(new Vector3(viewToScale, viewToScale, 1f), 1));
    } 

    public void FocusView()
    {
        // Full view: origin position at scale 1.
        Vector3 viewToPos = Vector3.zero;
        float viewToScale = 1f;
        FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusTop()
    {
        Vector3 viewToPos;
        float viewToScale;
        // Both role branches currently give the same target; a Ballet-only framing would go in the
        // first branch, and the other Focus methods follow the same layout.
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            viewToPos = new Vector3(0, -1.78f, 0);
            viewToScale = 1.25f;
        }
        else
        {
            viewToPos = new Vector3(0, -1.78f, 0);
            viewToScale = 1.25f;
        }

        FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusBottom()
    {
        Vector3 viewToPos;
        float viewToScale;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            viewToPos = new Vector3(0, 0.56f, 0);
            viewToScale = 0.9f;
        }
        else
        {
            viewToPos = new Vector3(0, 0.56f, 0);
            viewToScale = 0.9f;
        }

        FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusHeadwear()
    {
        Vector3 viewToPos;
        float viewToScale;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            viewToPos = new Vector3(0, -2.54f, 0);
            viewToScale = 1.3f;
        }
        else
        {
            viewToPos = new Vector3(0, -2.54f, 0);
            viewToScale = 1.3f;
        }

        FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusShoe()
    {
        Vector3 viewToPos;
        float viewToScale;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            viewToPos = new Vector3(0, 0.59f, 0);
            viewToScale = 0.95f;
        }
        else
        {
            viewToPos = new Vector3(0, 0.59f, 0);
            viewToScale = 0.95f;
        }

        FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusBracelet()
    {
        Vector3 viewToPos;
        float viewToScale;
        if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
        {
            viewToPos = new Vector3(0, -1.32f, 0);
            viewToScale = 1.2f;
        }
        else
        {
            viewToPos = new Vector3(0, -1.32f, 0);
            viewToScale = 1.2f;
        }

        FocusViewPart(viewToPos, viewToScale);
    }

    public void ShowChangeAnim()
    {
        // Ballet uses the dress_up clip and every other role the hiphop one; when the clip ends,
        // the model returns to its default animation.
        _model.PlayAnimtion(GameManager.Instance.Role == GameManager.RoleType.Ballet ? "dress_up" : "hiphop_lv2_huanzhuang", () =>
        {
            _model.DoDefaultAnim();
        });
    }

    public void MarkDownTopIndex(int index)
    {
        // Only stores the index on GameManager; nothing is persisted until SaveModelInfo calls
        // SaveRoleData.
        GameManager.Instance.RoleTopIndex = index;
    }
    
    public void MarkDownBottomIndex(int index)
    {
        GameManager.Instance.RoleBottomIndex = index;
    }

    public void MarkDownHeadwearIndex(int index)
    {
        GameManager.Instance.RoleHeadwearIndex = index;
    }

    public void MarkDownShoeIndex(int index)
    {
        GameManager.Instance.RoleShoeIndex = index;
    }

    public void MarkDownBraceletIndex(int index)
    {
        GameManager.Instance.RoleBraceletIndex = index;
    }

    public void SaveModelInfo()
    {
        GameManager.Instance.SaveRoleData();
    }
}
