/*
 * Applies a role's makeup and clothing to a Bones2D armature. Awake collects the ModelCloth
 * components beside this handler and keys them by cloth type. Init applies makeup first, then runs
 * the dressup chain, with values read from GameManager for _roleType. Each makeup part builds a
 * texture path from the role name, part name and index, then loads it through
 * ReplacePartForBones2D. That method swaps the named slot's image, or hides the slot if loading
 * fails. Ballet and the other roles use different slot names and counts.
 */
using System.Collections.Generic;
using UnityEngine;
using Bones2D;

public class ModelHandler : BaseModelHandler 
{
	/// <summary>
	/// The role's name forms the folder in every makeup path and picks which slot names are used.
	/// It is also the key for GameManager lookups and is passed to each ModelCloth in Awake.
	/// </summary>
	public GameManager.RoleType _roleType;

	/// <summary>
	/// Holds at most one ModelCloth per cloth type, filled in Awake. A type with no component on
	/// this GameObject is absent, and UpdateCloth reports -1 for it.
	/// </summary>
	private Dictionary<CLOTH_TYPE, ModelCloth> _dicCloth = new Dictionary<CLOTH_TYPE, ModelCloth>();

	public enum CLOTH_TYPE
	{
		NONE,
		TOP,
		BOTTOM,
		HEADWEAR,
		SHOE,
		BRACELET,
	}

	/// <summary>
	/// Hands the model and role to each ModelCloth before any dressup call. Dictionary.Add throws
	/// if two components share one _clothType.
	/// </summary>
	void Awake()
	{
		_dicCloth.Clear();
		ModelCloth[] tmpModelClothArr = GetComponents<ModelCloth>();
		for (int i = 0; i < tmpModelClothArr.Length; i++) 
		{
			ModelCloth tmpModelCloth = tmpModelClothArr[i];
			tmpModelCloth.Model = _model;
			tmpModelCloth.RoleType = _roleType;
			_dicCloth.Add(tmpModelCloth._clothType, tmpModelCloth);
		}
	}

	/// <summary>
	/// 初始化角色. 默认化妆, 换装
	/// </summary>
	public override void Init(CallbackType.CallbackV callback = null)
	{
		// Makeup loads are started but not awaited, so the callback marks only the end of the
		// dressup chain.
		InitDefaultMakeup();
		InitDefaultDressup(callback);
	}

	private int GetRoleDataValue(GameManager.ROLE_DATA roleData)
	{
		return GameManager.Instance.GetDataValue(_roleType, roleData);
	}

	#region Dressup
	/// <summary>
	/// Reads each of the five saved clothing indices for this role and applies them in order.
	/// </summary>
	public void InitDefaultDressup(CallbackType.CallbackV callback = null)
	{
		InitDressup(GetRoleDataValue(GameManager.ROLE_DATA.TOP), GetRoleDataValue(GameManager.ROLE_DATA.BOTTOM),
			GetRoleDataValue(GameManager.ROLE_DATA.HEADWEAR), GetRoleDataValue(GameManager.ROLE_DATA.SHOE),
			GetRoleDataValue(GameManager.ROLE_DATA.BRACELET), callback);
	}

	public void InitDressup(int top, int bottom, int headwear, int shoe, int bracelet, CallbackType.CallbackV callback = null)
	{
        // Each cloth type starts only inside the previous type's callback, so the final callback
        // runs once all five have reported. A missing cloth type reports -1 at once, so the chain
        // still moves on. The reported indices are ignored.
        UpdateCloth(CLOTH_TYPE.TOP, top, (int indexTop) => {
            UpdateCloth(CLOTH_TYPE.BOTTOM, bottom, (int indexBottom) => {
                UpdateCloth(CLOTH_TYPE.HEADWEAR, headwear, (int indexHeadwear) => {
                    UpdateCloth(CLOTH_TYPE.SHOE, shoe, (int indexShoe) => {
                        UpdateCloth(CLOTH_TYPE.BRACELET, bracelet, (int indexBracelet) => {
							if (callback != null)
							{
								callback();
							}
                        });
                    });
                });
            });
        });
	}

	public void DoDefaultAnim()
	{
		// Ballet idles with "huxi". Every other role uses "hiphop_huxi".
		string animName = _roleType == GameManager.RoleType.Ballet ? "huxi" : "hiphop_huxi";
		PlayAnimtion(animName);
	}
    #endregion

    #region Cloth
    public void UpdateCloth(CLOTH_TYPE clothType, int index, CallbackType.CallbackI callback = null)
    {
		ModelCloth tmpCloth;
		// Covers both an absent key and a destroyed or null component.
		if (!_dicCloth.TryGetValue(clothType, out tmpCloth) || null == tmpCloth) 
		{
			if (callback != null)
			{
				callback(-1);
			}
			return;
		}

        tmpCloth.UpdateCloth(index, callback);
    }
    #endregion

    #region Makeup
    public void InitDefaultMakeup()
	{
		// The hair value packs two indices, which InitMakeup splits apart.
		InitMakeup(GetRoleDataValue(GameManager.ROLE_DATA.HAIR), GetRoleDataValue(GameManager.ROLE_DATA.EYESHADOW), GetRoleDataValue(GameManager.ROLE_DATA.EYEBROW), GetRoleDataValue(GameManager.ROLE_DATA.EYELASH), GetRoleDataValue(GameManager.ROLE_DATA.BLUSHER), GetRoleDataValue(GameManager.ROLE_DATA.LIP));
	}

	public void InitMakeup(int hair, int eyeshadow, int eyebrow, int eyelash, int blusher, int lip)
	{
		// Hundreds give the hair type and the last two digits give its color. For example, 305
		// gives type 3 and color 5, and 7 gives type 0 and color 7.
		ReplaceHair(hair / 100, hair % 100);
		ReplaceEyeshadow(eyeshadow);
		ReplaceEyebrow(eyebrow);
		ReplaceEyelash(eyelash);
		ReplaceBlusher(blusher);
		ReplaceLip(lip);
	}

	private void ReplaceHair(int typeIndex, int colorIndex)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string partName = "hair";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}/{3}.png", roleName, partName, typeIndex, colorIndex);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
		else
		{
			// Non-Ballet roles split hair over four slots, each loaded from its own folder with
			// the same type index.
			string[] partNames = new string[]{ "hair", "hair_d", "hair_l", "hair_r"};
			for (int i = 0; i < partNames.Length; i++) 
			{
				string partName = partNames[i];

				// Some slot and type pairs have only a color-0 texture. Slot "hair" uses 0 for
				// type 4, and "hair_d" uses 0 for types 1 and 3.
				int realIndex = colorIndex;
				if (i == 0 && typeIndex == 4)
				{
					realIndex = 0;
				}
				else if (i == 1)
				{
					if (typeIndex == 1 || typeIndex == 3)
					{
						realIndex = 0;
					}
				}

				string url = string.Format("Model/{0}/Makeup/{1}/{2}/{3}.png", roleName, partName, typeIndex, realIndex);
				ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			}
		}
	}

	private void ReplaceEyeshadow(int index)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string partName = "eyeshadow";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			// Besides the main eyeshadow slot, the eyelid slots are swapped with the same index.
			// Non-Ballet roles have four such slots.
			ReplaceStreamingAssetsMakeup("yanpi_z", index, "yanpi_z");
			ReplaceStreamingAssetsMakeup("yanpi_y", index, "yanpi_y");
		}
		else
		{
			string partName = "eyeshadow_01";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			ReplaceStreamingAssetsMakeup("1_yanpi_l_01", index, "1_yanpi_l_01");
			ReplaceStreamingAssetsMakeup("1_yanpi_r_01", index, "1_yanpi_r_01");
			ReplaceStreamingAssetsMakeup("2_yanpi_l_01", index, "2_yanpi_l_01");
			ReplaceStreamingAssetsMakeup("2_yanpi_r_01", index, "2_yanpi_r_01");
		}
	}

	private void ReplaceEyebrow(int index)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string[] partNames = new string[]{ "eyebrow_1", "eyebrow_2" };
			for (int i = 0; i < partNames.Length; i++) 
			{
				string partName = partNames[i];
				string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
				ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			}
		}
		else
		{
			string[] partNames = new string[]{ "brow_l", "brow_r" };
			for (int i = 0; i < partNames.Length; i++)
			{
				string partName = partNames[i];
				string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
				ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			}
		}
	}

	private void ReplaceEyelash(int index)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string partName = "eyelash";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
		else
		{
			string partName = "eyelash";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
	}

	private void ReplaceBlusher(int index)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string partName = "blush";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
		else
		{
			string partName = "blusher_01";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
	}

	private void ReplaceLip(int index)
	{
		string roleName = _roleType.ToString();
		if (_roleType == GameManager.RoleType.Ballet)
		{
			string partName = "lip";
			string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
			ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
		}
		else
		{
			string[] partNames = new string[]{ "mouth_1_01", "mouth_2_01" };
			for (int i = 0; i < partNames.Length; i++) 
			{
				string partName = partNames[i];
				string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, index);
				ReplacePartForBones2D(url, _model, partName, ResManager.AssetPath.STREAMINGASSETS);
			}
		}
	}

	/// <summary>
	/// StreamingAssets里的不同角色同名资源
	/// </summary>
	private void ReplaceStreamingAssetsMakeup(string partName, int partIndex, string dbSlotName)
	{
		// partName builds the texture path and dbSlotName picks the armature slot. All shown
		// callers pass the same string for both.
		string roleName = _roleType.ToString();
		string url = string.Format("Model/{0}/Makeup/{1}/{2}.png", roleName, partName, partIndex);
		ReplacePartForBones2D(url, _model, dbSlotName, ResManager.AssetPath.STREAMINGASSETS);
	}

	/// <summary>
	/// PersistentData里不同角色同名资源
	/// </summary>
	private void ReplacePersistentDataMakeup(string partName, string dbSlotName)
	{
		// Unlike the StreamingAssets path, this file name has no index and sits directly under the
		// persistent-data location.
		string roleName = _roleType.ToString();
		string url = string.Format("tmp_{0}_{1}.png", roleName, partName);
		ReplacePartForBones2D(url, _model, dbSlotName, ResManager.AssetPath.PERSISTENTDATA);
	}

	/// <summary>
	/// 加载并换装
	/// </summary>
    void ReplacePartForBones2D(string url, Armature armature, string spriteFrameName, ResManager.AssetPath assetPath)
	{
		// The attachment is looked up before loading starts, and both load callbacks capture it.
		Renderer attachment = armature.GetAttachmentByName(spriteFrameName);
		ResManager.Instance.LoadAsset(new ResManager.Asset(url, ResManager.AssetType.TEXTURE, assetPath, false), (ResManager.Asset obj) =>
		{
			// A successful load with no texture leaves the slot unchanged.
			if (null != obj.texture)
			{
				obj.cached = true;

				//if we hit a "SpriteFrame" component, use the ChangeSpriteFrame method
				if (null != attachment.GetComponent<SpriteFrame>()) {
					
					armature.ChangeSpriteFrame(spriteFrameName, obj.texture);
				} else {
					//otherwise, use the ChangeSpriteMesh method
					armature.ChangeSpriteMesh(spriteFrameName, obj.texture);
				}
				// Re-shows the renderer, since an earlier failed load may have hidden it.
				attachment.GetComponent<MeshRenderer>().enabled = true;
			}
		}, (ResManager.Asset obj) =>
		{
			// On failure the slot is hidden instead of keeping its previous image.
			attachment.GetComponent<MeshRenderer>().enabled = false;
		});
	}
	#endregion
	
}
