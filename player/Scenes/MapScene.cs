/*
 * Builds the map scene and the rate-us popup. The map gets two corner button groups, one entry
 * group per dancer with Hiphop hidden at first, and a role switch. Each entry's object name, icon
 * and position come from its index in the level handler list.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>The map (both dancers, the role switch, each dancer's level entries) and the rate-us popup.</summary>
public static class MapScene
{
	/// <summary>
	/// Entry positions by level index; each X pairs with the Y at the same index. Both arrays need
	/// at least as many items as the six handlers.
	/// </summary>
	static readonly float[] EntryX = { -230, 40, 250, 230, -10, -240 };
	static readonly float[] EntryY = { 300, 340, 190, -10, 60, 120 };

	public static void Register()
	{
		EngineLoop.RegisterScene("SceneMap", Map);
		Resources.RegisterPrefab("RateUs", RateUs);
	}

	static void Map()
	{
		Build.Camera();
		RectTransform canvas = Build.Canvas("MapCanvas");
		Build.Rect("Bg", canvas, 0, 0, Screen.width, Screen.height, "Map/bg");
		SceneMapManager manager = Common.Manager<SceneMapManager>("SceneMapManager", canvas);
		MapCanvasController map = Common.Canvas<MapCanvasController>(canvas, manager, false);
		manager._canvasController = map;
		manager._voFirstToMap = Build.Clip("Sound/VO/first_to_map");
		manager._voLevel6ToMap = Build.Clip("Sound/VO/level6_to_map");

		// Only rate-us is wired to a click here; the other corner images are handed to
		// ButtonManager as plain rects.
		ButtonManager buttons = manager._buttonManager = manager.gameObject.AddComponent<ButtonManager>();
		RectTransform left = Build.Rect("LeftTop", canvas, -250, 450, 260, 100);
		RectTransform right = Build.Rect("RightTop", canvas, 250, 450, 260, 100);
		buttons._btnPrivacyPolicy = Build.Rect("BtnPrivacy", left, -80, 0, 80, 80, "UI/btn_privacy");
		buttons._btnFacebook = Build.Rect("BtnFacebook", left, 0, 0, 80, 80, "UI/btn_facebook");
		buttons._btnMute = Build.Rect("BtnMute", left, 80, 0, 80, 80, "UI/btn_mute");
		buttons._btnShop = Build.Rect("BtnShop", right, -40, 0, 80, 80, "UI/btn_shop");
		buttons._btnRateUs = Build.Button("BtnRateUs", right, 40, 0, 80, 80, "UI/btn_rateus", buttons.RateUsOnClick);
		map._arrayUIBtn = new[] { left.gameObject, right.gameObject };

		map._modelParent = new GameObject("Models").transform;
		map._balletBtn = Entries(canvas, "Ballet", map);
		map._hiphopBtn = Entries(canvas, "Hiphop", map);
		// Both dancers' entries exist from the start; the Hiphop group starts hidden.
		map._hiphopBtn.SetActive(false);
		map._showEntryParticle = Build.Go("EntryParticle", canvas, typeof(RectTransform), typeof(ParticleSystem)).GetComponent<ParticleSystem>();

		RectTransform sw = Build.Button("BtnSwitch", canvas, 250, -330, 200, 100, "Map/switch_bg", map.OnClickSwitchRole);
		// The knob starts at x -49, left of the switch's centre.
		map._switchImage = Build.Rect("Knob", sw, -49, 0, 90, 90, "Map/switch_knob");
	}

	/// <summary>A dancer's entries, children in level order, each an icon and a "Btn" image wired to its level.</summary>
	static GameObject Entries(RectTransform canvas, string role, MapCanvasController map)
	{
		UnityAction[] levels = { map.OnClickMakeup, map.OnClickDressup, map.OnClickStageDesign, map.OnClickSkillPractice, map.OnClickDoctor, map.OnClickGym };
		RectTransform group = Build.Rect(role + "Entries", canvas, 0, 0, Screen.width, Screen.height);
		for (int i = 0; i < levels.Length; i++)
		{
			// Drops the first 7 characters of the handler's method name, so OnClickMakeup names
			// its entry "Makeup". Renaming a handler renames its entry, and a name shorter than 7
			// characters throws.
			RectTransform entry = Build.Rect(levels[i].Method.Name.Substring(7), group, EntryX[i], EntryY[i], 160, 160);
			// Icons count from 1, for example role "Ballet" at i = 0 gives Map/Ballet/entry_1.
			Build.Rect("Icon", entry, 0, 10, 140, 140, string.Format("Map/{0}/entry_{1}", role, i + 1));
			Build.Button("Btn", entry, 0, 0, 160, 160, "Map/entry_btn", levels[i]);
		}
		return group.gameObject;
	}

	static GameObject RateUs()
	{
		RectTransform popup;
		RateUsController rate = Common.Popup<RateUsController>("RateUs", out popup);
		rate._frame1 = Build.Rect("Frame1", popup, 0, 50, 520, 300, "UI/rateus_frame1").gameObject;
		rate._frame2 = Build.Rect("Frame2", popup, 0, 50, 520, 300, "UI/rateus_frame2").gameObject;
		rate._frame2.SetActive(false);
		// Why and Not-now share one spot; only Why shows at first.
		rate._btnWhy = Build.Button("BtnWhy", popup, -140, -170, 200, 90, "UI/btn_why", rate.OnClickWhy).gameObject;
		rate._btnNotNow = Build.Button("BtnNotNow", popup, -140, -170, 200, 90, "UI/btn_notnow", rate.Close).gameObject;
		rate._btnNotNow.SetActive(false);
		Build.Button("BtnRate", popup, 140, -170, 200, 90, "UI/btn_rate", rate.OnClickRateUs);
		return rate.gameObject;
	}
}
