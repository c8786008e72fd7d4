/*
 * Hair color tool that encodes the hair choice as style × 100 + color. For example, style 2 with
 * color 3 raises OnUpdateHairIndex with 203. Style 0 is treated as 1, so SetHairStyle(0) raises
 * 100.
 */
using UnityEngine;
using CallbackType;

public class ToolHairColor : BaseSpriteUpdateTool {


    [Space]
    [SerializeField]
    protected UnityEventI _onUpdateHairIndex = new UnityEventI();
    public UnityEventI OnUpdateHairIndex
    {
        get
        {
            return _onUpdateHairIndex;
        }
    }

    int _hairStyleIndex = 1;

    #region Public Method
    public void SetHairStyle(int index)
    {
        if(index == 0)
        {
            index = 1;
        }
        _hairStyleIndex = index;
        OnUpdateHairIndex.Invoke(_hairStyleIndex * 100);
    }

    public void SetHairColor(int index)
    {
        OnUpdateHairIndex.Invoke(_hairStyleIndex * 100 + index);
    }

    #endregion

    protected override string GetUrlByIndex(int index)
    {
        // With role categories, the image path uses the role, the current style and the color
        // index in that order; without them, only the index is used.
        string url = _hasRoleCategory ?
            string.Format(_formatImage, GameManager.Instance.Role.ToString(), _hairStyleIndex, index) :
            string.Format(_formatImage, index);

        return url;
    }
}
