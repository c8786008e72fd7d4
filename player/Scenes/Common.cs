using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What every scene holds: the camera, the canvas with its controller, the input blocker, the placeholder
/// banner, and the scene manager's object with its LockItemHandler; and the popups' shared parts.
/// </summary>
public static class Common
{
	public static T Manager<T>(string name, RectTransform canvas) where T : GameSceneManager
	{
		GameObject go = new GameObject(name);
		T manager = go.AddComponent<T>();
		manager._lockItemHandler = go.AddComponent<LockItemHandler>();
		manager._simulateBanner = Build.Rect("SimulateBanner", canvas, 0, -462, 768, 100, "UI/banner").gameObject;
		manager._simulateBanner.SetActive(false);
		return manager;
	}

	/// <summary>The canvas controller's input blocker and Next button (wired to the manager's next handler).</summary>
	public static T Canvas<T>(RectTransform canvas, GameSceneManager manager, bool next = true) where T : GameUICanvas
	{
		T controller = canvas.gameObject.AddComponent<T>();
		if (next)
		{
			controller._btnNext = Build.Button("BtnNext", canvas, 300, -350, 120, 120, "UI/btn_next", manager.OnClickToNextScene).gameObject;
		}
		controller._arrayUIBtn = new GameObject[0];
		controller._blockView = Blocker(canvas);
		return controller;
	}

	/// <summary>A full-screen image that takes every touch, hidden.</summary>
	public static GameObject Blocker(RectTransform canvas)
	{
		RectTransform block = Build.Rect("BlockView", canvas, 0, 0, Screen.width, Screen.height, "");
		block.GetComponent<Image>().raycastTarget = true;
		block.gameObject.SetActive(false);
		return block.gameObject;
	}

	/// <summary>The levels' map button: opens the map tip popup through the ButtonManager.</summary>
	public static void MapButton(GameSceneManager manager, GameUICanvas controller, RectTransform canvas)
	{
		manager._buttonManager = manager.gameObject.AddComponent<ButtonManager>();
		controller._arrayUIBtn = new[] { Build.Button("BtnMap", canvas, -320, 450, 100, 100, "UI/btn_map", manager._buttonManager.OnClickMap).gameObject };
	}

	/// <summary>A popup's yes and no buttons.</summary>
	public static void YesNo(RectTransform popup, UnityEngine.Events.UnityAction yes, UnityEngine.Events.UnityAction no)
	{
		Build.Button("BtnYes", popup, -120, -160, 160, 100, "UI/btn_yes", yes);
		Build.Button("BtnNo", popup, 120, -160, 160, 100, "UI/btn_no", no);
	}

	/// <summary>A popup prefab: its own canvas over the scene, a blocker, and the popup's panel.</summary>
	public static T Popup<T>(string name, out RectTransform popup) where T : BasePopupScene
	{
		RectTransform canvas = Build.Canvas(name, 50);
		Blocker(canvas).SetActive(true);
		popup = Build.Rect("Popup", canvas, 0, 0, 600, 500, "UI/popup_" + name.ToLower());
		T controller = canvas.gameObject.AddComponent<T>();
		controller._popup = popup;
		canvas.gameObject.AddComponent<Announce>();
		return controller;
	}
}

/// <summary>The player's note of a popup opening (prefab copies only: templates never wake).</summary>
public class Announce : MonoBehaviour
{
	void Awake()
	{
		EngineLoop.Emit("popup: " + name.Replace("(Clone)", ""));
	}
}
