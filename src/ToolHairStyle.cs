/*
 * Hair style tool that maps style index 0 to 1 before building the image path, so 0 and 1 load the
 * same image.
 */
using UnityEngine;

public class ToolHairStyle : BaseSpriteUpdateTool {

    protected override string GetUrlByIndex(int index)
    {
        if(index == 0)
        {
            index = 1;
        }

        string url = _hasRoleCategory ?
            string.Format(_formatImage, GameManager.Instance.Role.ToString(), index) :
            string.Format(_formatImage, index);

        return url;
    }
}
