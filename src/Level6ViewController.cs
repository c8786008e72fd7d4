/*
 * Loads the selected role's model for level 6 and parks it off-screen until its Init callback,
 * then places it; also pans and zooms _view and plays role-specific animations that return to the
 * default pose when done.
 */
using UnityEngine;
using DG.Tweening;

public class Level6ViewController : MonoBehaviour 
{
    public Transform _view;
	public Transform _modelParent;
	
	private ModelHandler _model;
	private Vector3 _waitPos = new Vector3(2000, 2000, 0);
	private Vector3 _modelPos = new Vector3(-1.12f, -3.55f, 0);

	private float _modelScale = 0.7f;

    public void Init(CallbackType.CallbackV callback)
    {
        //取出要用的模型
  		_model = InitModel(GameManager.Instance.Role, _modelScale, 
			() =>{ 
				//调整坐标位置
				_model.transform.localPosition = _modelPos;
				// The lambda reads the field _model, which is assigned from InitModel's return
				// value, so this callback must run after InitModel returns.
				callback();
			});
    }

	//初始化模型
	private ModelHandler InitModel(GameManager.RoleType roleType, float scale, CallbackType.CallbackV callback)
	{
		// The prefab path comes from the enum name, e.g. Ballet gives "ModelFull/Ballet"; the
		// instance takes the prefab's name without the "(Clone)" suffix and waits at (2000, 2000)
		// until its Init callback.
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

    public ModelHandler GetSelectRole()
    {
        return _model;
    }

    private void FocusViewPart(Vector3 viewToPos,float viewToScale)
    {
		//当前的mask大小和要改变的大小一样
		if(_view.localScale.x == viewToScale)
		{
			return;
		}

		// Only the x scale is compared, so a call with the same scale but another position does
		// nothing; otherwise move and scale run together over one second.
		Sequence ctrl_seq = DOTween.Sequence();
		//移动mask的位置缩放mask
		ctrl_seq.Append(_view.DOLocalMove(viewToPos, 1f, false));
		ctrl_seq.Join(_view.DOScale( new Vector3(viewToScale,viewToScale,1f), 1f));
    }

    public void FocusView()
    {
		Vector3 viewToPos = Vector3.zero;

        //截取全部
		float viewToScale = 1f;
		FocusViewPart(viewToPos,viewToScale);
    }

    public void FocusLeft()
    {
		Vector3 viewToPos;
		float viewToScale;

		if (GameManager.Instance.Role == GameManager.RoleType.Ballet) {
			viewToPos = new Vector3(0.98f,  0.61f, 0);
			viewToScale = 1.3f;
		} else {
			viewToPos = new Vector3(0.98f,  0.61f, 0);
			viewToScale = 1.3f;
		}

		FocusViewPart(viewToPos, viewToScale);
    }

    public void FocusRight()
    {
		Vector3 viewToPos;
		float viewToScale;

		if (GameManager.Instance.Role == GameManager.RoleType.Ballet)
		{
			viewToPos = new Vector3(-0.74f, -0.2f, 0);
			viewToScale = 1.25f;
		}
		else
		{
			viewToPos = new Vector3(-0.74f,  -0.2f, 0);
			viewToScale = 1.25f;
		}

		FocusViewPart(viewToPos,viewToScale);
	}

	public float PlayRoleAnimation(GameManager.RoleType roleType,int animIndex, CallbackType.CallbackV callback)
	{
		// Ballet builds "am" plus the index, any other role "hiphop_" plus the index; e.g. Ballet
		// with 3 gives "am3", Hiphop with 2 gives "hiphop_2".
		string animName = roleType == GameManager.RoleType.Ballet ? "am" : "hiphop_";
		string dbAnimName = string.Format("{0}{1}", animName, animIndex);

        float animTime = PlayRoleAnimationByName(roleType, dbAnimName, callback);

		return animTime;
	}

	public float PlayRoleAnimationByName(GameManager.RoleType roleType, string animName, CallbackType.CallbackV callback)
	{
        UnityEngine.Debug.Log("animName:" + animName);

        // Returns the clip length in seconds, or 0 when no clip has that name; the completion
        // callback restores the default animation before calling the caller's callback.
        float animTime = _model.PlayAnimtion(animName, 
            //恢复默认动作
            () => {
                _model.DoDefaultAnim();
                callback();
            });
        
		return animTime;
	}
}
