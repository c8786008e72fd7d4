/*
 * Puts clothing textures on named slots of a Bones2D armature: for an index it loads one texture
 * per slot through ResManager, swaps it into the slot, keeps it cached and releases the one it
 * replaced. Model and RoleType must be set before UpdateCloth, since every load reads both.
 */
using UnityEngine;
using Bones2D;

public class ModelCloth : MonoBehaviour 
{
	public ModelHandler.CLOTH_TYPE _clothType;
	public string[] _arraySlotName;

    private Armature _model;
    private GameManager.RoleType _roleType;
	private ResManager.Asset[] _arrayLastAsset;

	public string _formatImage = "{0}.png";

    public Armature Model
    {
        set{ _model = value; }
    }

    public GameManager.RoleType RoleType
    {
        set{ _roleType = value; }
    }

	public void UpdateCloth(int index, CallbackType.CallbackI callback = null)
	{
		// The per-slot cache is sized from _arraySlotName once and reused, so each slot's previous
		// asset can be released on the next change.
		if(null == _arrayLastAsset || 0 == _arrayLastAsset.Length)
		{
			_arrayLastAsset = new ResManager.Asset[_arraySlotName.Length];
		}

		for(int i=0;i<_arraySlotName.Length;i++)
		{
			string slotName = _arraySlotName[i];

			// Only the request for the last slot name carries the callback.
			UpdateClothBySlotName(index, slotName, i, 
                i == (_arraySlotName.Length-1) ? callback : null);
		}
	}
		
	private string GetUrlByIndex(int index, string slotName)
	{
        // Arguments are role name, slot name and index in that order; the default "{0}.png" uses
        // only the role, e.g. Hiphop gives "Hiphop.png".
        string url = string.Format(_formatImage, _roleType.ToString(), slotName, index);
		return url;
	}

	private void UpdateClothBySlotName(int index, string dbSlotName, int cacheIndex, CallbackType.CallbackI callback = null)
	{
        Renderer renderer = _model.GetAttachmentByName(dbSlotName);

        
		string url = GetUrlByIndex(index, dbSlotName);
        
		ResManager.Instance.LoadAsset(new ResManager.Asset(url, ResManager.AssetType.TEXTURE),
			(ResManager.Asset obj) =>
		{
			if(null != obj.texture)
			{
				//销毁上个资源
				ResManager.Asset lastAsset = _arrayLastAsset[cacheIndex];
                // The asset being replaced is uncached and disposed unless the loader returned
                // that same object.
                if(null != lastAsset && lastAsset != obj)
                {
                    lastAsset.cached = false;
                    ResManager.Instance.DisposeAsset(lastAsset);
				}

				obj.cached = true;
                _arrayLastAsset[cacheIndex] = obj;
					
                if(null != renderer.GetComponent<SpriteFrame>())
                {
                    _model.ChangeSpriteFrame(dbSlotName, obj.texture, null, true);
                }
                else    
                {
				    _model.ChangeSpriteMesh(dbSlotName, obj.texture, null, true);
                }

				renderer.GetComponent<MeshRenderer>().enabled = true;
			}
			
            // Called even when the loaded texture is null; the failure handler below hides the
            // slot instead and still reports the index.
            if(null != callback)
            {
                callback(index);
            }
		},
            (ResManager.Asset obj) =>{

                renderer.GetComponent<MeshRenderer>().enabled = false;
                if(null != callback)
                {
                    callback(index);
                }
        });
	}


	//所有部件
	public void HideCloth()
	{
		for(int i=0;i<_arraySlotName.Length;i++)
		{
			string slotName = _arraySlotName[i];
            // Only renderers are disabled; cached textures stay in _arrayLastAsset.
            _model.GetAttachmentByName(slotName).GetComponent<MeshRenderer>().enabled = false;
		}
	}
}
