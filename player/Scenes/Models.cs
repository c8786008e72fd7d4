/*
 * Registers three dancer prefabs (MC, Ballet, Hiphop), each an armature with an animator given 2 s
 * clips. An event at the end of every clip reaches the model handler through ModelEventHandler. A
 * null role means MC: a BaseModelHandler and no makeup slots. A role gives a ModelHandler with
 * that role and five cloth parts.
 */
using System.Linq;
using Bones2D;
using UnityEngine;

/// <summary>
/// The dancers' prefabs: an armature whose animator plays the named clips, each clip ending in an
/// AnimationComplete event that ModelEventHandler hands to the model's AnimationCompleteCallback; the
/// clothes' and makeup's slots are children with mesh renderers.
/// </summary>
public static class Models
{
	static readonly string[] BalletMakeup = { "hair", "eyeshadow", "yanpi_z", "yanpi_y", "eyebrow_1", "eyebrow_2", "eyelash", "blush", "lip" };
	static readonly string[] HiphopMakeup = { "hair", "hair_d", "hair_l", "hair_r", "eyeshadow_01", "1_yanpi_l_01", "1_yanpi_r_01", "2_yanpi_l_01", "2_yanpi_r_01", "brow_l", "brow_r", "eyelash", "blusher_01", "mouth_1_01", "mouth_2_01" };

	public static void Register()
	{
		// Gets an empty makeup list, so Slots stays empty.
		Resources.RegisterPrefab("ModelFull/MC", () => Model("MC", null, new string[0], Clips("huxi", "story")));
		// Three named clips plus am1 to am8, eleven in all.
		Resources.RegisterPrefab("ModelFull/Ballet", () => Model("Ballet", GameManager.RoleType.Ballet, BalletMakeup,
			Clips("huxi", "dress_up", "fall").Concat(Clips(Enumerable.Range(1, 8).Select(i => "am" + i).ToArray())).ToArray()));
		Resources.RegisterPrefab("ModelFull/Hiphop", () => Model("Hiphop", GameManager.RoleType.Hiphop, HiphopMakeup,
			Clips("hiphop_huxi", "hiphop_lv2_huanzhuang", "hiphop_lv4_shibai").Concat(Clips(Enumerable.Range(1, 8).Select(i => "hiphop_" + i).ToArray())).ToArray()));
	}

	/// <summary>Clips of 2 s; the breathing ones ("huxi") loop.</summary>
	public static AnimationClip[] Clips(params string[] names)
	{
		// Looping goes by name suffix, so both "huxi" and "hiphop_huxi" loop. The event at 2 s
		// sits at the clip's end.
		return names.Select(n => new AnimationClip
		{
			name = n, length = 2f, isLooping = n.EndsWith("huxi"),
			events = new[] { new AnimationEvent { time = 2f, functionName = "AnimationComplete" } }
		}).ToArray();
	}

	static GameObject Model(string name, GameManager.RoleType? role, string[] makeupSlots, AnimationClip[] clips)
	{
		GameObject go = new GameObject(name);
		Armature armature = go.AddComponent<Armature>();
		armature.animator = go.AddComponent<Animator>();
		armature.animator.runtimeAnimatorController.animationClips = clips;
		// The cast below depends on this choice: only a non-null role gets a ModelHandler.
		BaseModelHandler handler = role == null ? go.AddComponent<BaseModelHandler>() : go.AddComponent<ModelHandler>();
		handler._model = armature;
		ModelEventHandler events = go.AddComponent<ModelEventHandler>();
		// The event is created before a listener is added to it.
		events._animtionCompleteCallback = new CallbackType.UnityEventV();
		events._animtionCompleteCallback.AddListener(handler.AnimationCompleteCallback);
		Transform slots = Build.Go("Slots", go.transform).transform;
		foreach (string slot in makeupSlots)
		{
			// Makeup slots also get a SpriteFrame; cloth slots get only a mesh renderer.
			Build.Go(slot, slots, typeof(MeshRenderer), typeof(SpriteFrame));
		}
		if (role != null)
		{
			((ModelHandler)handler)._roleType = role.Value;
			Cloth(go, slots, ModelHandler.CLOTH_TYPE.TOP, "top");
			Cloth(go, slots, ModelHandler.CLOTH_TYPE.BOTTOM, "bottom");
			Cloth(go, slots, ModelHandler.CLOTH_TYPE.HEADWEAR, "headwear");
			// The shoe is the one cloth type spread over two slots.
			Cloth(go, slots, ModelHandler.CLOTH_TYPE.SHOE, "shoe_l", "shoe_r");
			Cloth(go, slots, ModelHandler.CLOTH_TYPE.BRACELET, "bracelet");
		}
		return go;
	}

	static void Cloth(GameObject go, Transform slots, ModelHandler.CLOTH_TYPE type, params string[] slotNames)
	{
		// Each call adds one more ModelCloth to the root, one per cloth type.
		ModelCloth cloth = go.AddComponent<ModelCloth>();
		cloth._clothType = type;
		cloth._arraySlotName = slotNames;
		cloth._formatImage = "Model/{0}/Cloth/{1}/{2}.png";
		foreach (string slot in slotNames)
		{
			Build.Go(slot, slots, typeof(MeshRenderer));
		}
	}
}
