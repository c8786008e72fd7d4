using UnityEngine;

/// <summary>
/// Base of the paint tools (beside their ScribbleTool): loads the chosen item's paint texture into
/// the painters and, when the stroke layer is painted enough, merges it into the main layer.
/// </summary>
public class BaseTexturePaintTool : MonoBehaviour
{
    // {0} the role, {1} the item index, e.g. "Level1/Paint/{0}/Eyeshadow/{1}.png".
    public string _formatImage = "{0}/{1}.png";

    protected bool _canUpdateAndShow;

    private int _currentIndex = 1;
    private ScribbleTool _tool;
    private PaintCompleteChecker _hookedChecker;

    public ScribbleTool Tool
    {
        get
        {
            if (null == _tool)
            {
                _tool = GetComponent<ScribbleTool>();
            }
            return _tool;
        }
    }

    #region Sidebar

    public void OnClickSidebarItem(int index)
    {
        if (0 == index)
        {
            SelectReset();
        }
        else
        {
            SelectItem(index);
        }
    }

    protected virtual void SelectItem(int index)
    {
        LoadPaintTexture(index, () =>
        {
            OnDoneSidebarItemChanged(index);
        });
    }

    protected virtual void SelectReset()
    {
        OnDoneSidebarItemChanged(0);
    }

    protected virtual void OnDoneSidebarItemChanged(int index)
    {
        _canUpdateAndShow = true;
    }

    /// <summary>
    /// Loads the current item's paint texture (the first item until one is chosen) and calls back
    /// with its index.
    /// </summary>
    public void UpdateUniquePaintTexture(CallbackType.CallbackI callback)
    {
        int index = _currentIndex;
        LoadPaintTexture(index, () =>
        {
            _canUpdateAndShow = true;
            if (null != callback)
            {
                callback(index);
            }
        });
    }

    private void LoadPaintTexture(int index, CallbackType.CallbackV done)
    {
        string url = string.Format(_formatImage, GameManager.Instance.Role.ToString(), index);
        ResManager.Instance.LoadAsset(new ResManager.Asset(url, ResManager.AssetType.TEXTURE), (ResManager.Asset obj) =>
        {
            _currentIndex = index;
            for (int i = 0; i < Tool._arrayPainter.Length; i++)
            {
                if (null != Tool._arrayPainter[i])
                {
                    Tool._arrayPainter[i]._brushTexture = obj.texture;
                }
            }
            HookChecker();
            done();
        }, (ResManager.Asset obj) =>
        {
            done();
        });
    }

    /// <summary>
    /// The checker is given to the tool at the scene's Init, so it is hooked once paint can flow.
    /// </summary>
    private void HookChecker()
    {
        PaintCompleteChecker checker = Tool._painterChecker;
        if (checker == _hookedChecker)
        {
            return;
        }

        if (null != _hookedChecker)
        {
            _hookedChecker.OnComplete.RemoveListener(OnPaintFinish);
        }
        _hookedChecker = checker;
        if (null != checker)
        {
            checker.OnComplete.AddListener(OnPaintFinish);
        }
    }

    #endregion

    #region Paint

    /// <summary>
    /// The stroke layer is painted enough: it joins the main layer.
    /// </summary>
    public virtual void OnPaintFinish()
    {
        if (!_canUpdateAndShow)
        {
            return;
        }

        Tool.MainPainter.Merge(Tool.TempPainter);
        Tool.TempPainter.Clear();
    }

    /// <summary>
    /// Clears the current stroke layer.
    /// </summary>
    public void ClearPainter()
    {
        Tool.TempPainter.Clear();
    }

    /// <summary>
    /// Clears all paint.
    /// </summary>
    public void ResetPainter()
    {
        Tool.MainPainter.Clear();
        Tool.TempPainter.Clear();
    }

    #endregion
}
