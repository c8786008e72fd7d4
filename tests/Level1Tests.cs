/*
 * Plays level 1, Ballet makeup, through scripted taps and drags on the scene's own objects, from
 * home through the loading screen to the bench. The helpers return script text ending in a newline
 * with its wait, so several steps can be joined into one Session.Run string and run in order. The
 * tests check tool unlock order, how the hair value combines style and colour, the brush paint
 * threshold, resetting an item, the three-tool eye task, and the values saved when the level ends.
 * Results are read back through scene paths built from the canvas and model prefixes, and through
 * GameManager's Ballet data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class Level1Tests
{
	/// <summary>
	/// C prefixes objects on the level canvas, and M prefixes the Ballet model's parts.
	/// </summary>
	const string C = "Level1Canvas/", M = "Level1Model/Ballet/";

	/// <summary>Enters level 1 from home as the map does, as Ballet, and waits for the bench.</summary>
	static Level1CanvasController Enter(Session s)
	{
		// The home screen gets 3 seconds before the role is set. The scene named in _nextSceneName
		// is then given 5 seconds to load.
		s.Run("wait 3");
		GameManager.Instance.Role = GameManager.RoleType.Ballet;
		Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneLevel1";
		s.Run("wait 5");
		return s.Find<Level1CanvasController>("Level1Canvas");
	}

	static string Open(string tool) { return "tap " + C + tool + "\nwait 2\n"; }

	static string Pick(string list, int item) { return "tap " + C + "Sidebar/" + list + "/Item" + item + "\nwait 1\n"; }

	/// <summary>
	/// The brush is dragged onto the part's TempPainter and held 0.5 seconds, then the script waits
	/// 1 second for the paint to finish.
	/// </summary>
	static string Paint(string brush, string painter) { return "drag " + C + brush + " " + M + painter + "/TempPainter hold 0.5\nwait 1\n"; }

	static string Close(string cover) { return "tap " + C + cover + "/BenchClose\nwait 3\n"; }

	/// <summary>
	/// The red channel of the tool's icon. In these tests an unlocked tool reads 1 and a locked one
	/// reads 0.5.
	/// </summary>
	static float Lock(string tool) { return GameObject.Find(C + tool + "/Icon").GetComponent<Image>().color.r; }

	/// <summary>
	/// Always reads Ballet's value, whatever role is current.
	/// </summary>
	static int Data(GameManager.ROLE_DATA data) { return GameManager.Instance.GetDataValue(GameManager.RoleType.Ballet, data); }

	[Fact]
	public void BalletMakeupFillsTheProgressAndNextSavesAndGoesToTheMap()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			s.Run(Open("Bench/ToolHairStyle") + Pick("HairStyle", 2) + Close("CoverHair")
				+ Open("Bench/ToolHairColor") + Pick("HairColor", 1) + Close("CoverHair")
				+ Open("Bench/ToolEye") + Paint("EyeBench/ToolEyeshadow", "Eyeshadow/Color")
				+ Open("EyeBench/ToolEyebrow") + Pick("Eyebrow", 2) + Paint("CoverEye/Brush", "Eyebrow")
				+ Open("EyeBench/ToolEyelash") + Pick("Eyelash", 1) + Close("CoverEye")
				+ Open("Bench/ToolBlusher") + Pick("Blusher", 1) + Paint("CoverBlusher/Brush", "Blusher/Color") + Close("CoverBlusher")
				+ Open("Bench/ToolLip") + Pick("Lip", 2) + Paint("CoverLip/Brush", "Lip/Color") + Close("CoverLip"));
			// The level has five bench tools, and each finished tool leaves a MissionDoneMark_
			// object under Bench.
			Assert.Equal(1f, level._missionController._progress.fillAmount);
			Assert.Equal(5, GameObject.Find(C + "Bench").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("MissionDoneMark_")));
			// The path ends in style 2 and colour 1, the two items picked.
			Assert.Equal("Level1/Hair/Ballet/2/1", s.Find<SpriteRenderer>(M + "Hair/Color/Base").sprite.texture.source);
			Assert.True(s.Find<SpriteRenderer>(M + "Lip/Color/MainPainter").enabled);

			Assert.Contains("scene: SceneMap", s.Run("tap " + C + "BtnNext\nwait 5"));
			s.Restart();
			// Values are read by casting 0 to 5 to ROLE_DATA, so this array follows that enum's
			// order. 201 is hair style 2 with colour 1 from the picks above.
			int[] saved = { 201, 1, 2, 1, 1, 2 };
			for (int i = 0; i < saved.Length; i++)
			{
				Assert.Equal(saved[i], Data((GameManager.ROLE_DATA)i));
			}
			Assert.Equal(1, Data(GameManager.ROLE_DATA.PASSED_LEVEL));
		}
	}

	[Fact]
	public void ToolsUnlockOnlyInOrder()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			// At entry only the hair style tool is unlocked.
			Assert.Equal(new[] { 1f, 0.5f, 0.5f, 0.5f, 0.5f }, new[] { "ToolHairStyle", "ToolHairColor", "ToolEye", "ToolBlusher", "ToolLip" }.Select(t => Lock("Bench/" + t)));
			// Tapping a locked tool opens no cover.
			s.Run(Open("Bench/ToolLip") + Open("Bench/ToolHairColor"));
			Assert.Null(GameObject.Find(C + "CoverLip"));
			Assert.Null(GameObject.Find(C + "CoverHair"));

			// After the hair style is done, hair colour unlocks, but the eye tool stays locked and
			// opens nothing.
			s.Run(Open("Bench/ToolHairStyle") + Pick("HairStyle", 1) + Close("CoverHair") + Open("Bench/ToolEye"));
			Assert.Equal(1f, Lock("Bench/ToolHairColor"));
			Assert.Equal(0.5f, Lock("Bench/ToolEye"));
			Assert.Null(GameObject.Find(C + "CoverEye"));

			// Shows the eye bench directly, without the earlier tasks. Eyebrow stays locked until
			// eyeshadow is painted, and eyelash is still locked after that.
			level._eyeMakeupController.SetShowBenchBar(true);
			s.Run("wait 2\n" + Open("EyeBench/ToolEyebrow"));
			Assert.NotNull(GameObject.Find(C + "Sidebar/Eyeshadow"));
			Assert.Equal(0.5f, Lock("EyeBench/ToolEyebrow"));
			s.Run(Paint("EyeBench/ToolEyeshadow", "Eyeshadow/Color") + Open("EyeBench/ToolEyebrow"));
			Assert.NotNull(GameObject.Find(C + "Sidebar/Eyebrow"));
			Assert.Equal(0.5f, Lock("EyeBench/ToolEyelash"));
		}
	}

	[Fact]
	public void HairColorPacksStyleAndColourAndTakesStyle0As1()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			SpriteRenderer hair = s.Find<SpriteRenderer>(M + "Hair/Color/Base");
			s.Run(Open("Bench/ToolHairStyle") + Pick("HairStyle", 2));
			// The sidebars are opened directly, which skips the unlock order.
			level.ShowHairColorSidebar();
			s.Run("wait 1\n" + Pick("HairColor", 2));
			// The stored value is style times 100 plus colour: style 2, colour 2 gives 202.
			Assert.Equal(202, Data(GameManager.ROLE_DATA.HAIR));
			Assert.Equal("Level1/Hair/Ballet/2/2", hair.sprite.texture.source);
			level.ShowHairStyleSidebar();
			s.Run("wait 1\n" + Pick("HairStyle", 0));
			level.ShowHairColorSidebar();
			// Picking style 0 stores 100 and shows style 1 with colour 0, so style 0 is taken as
			// 1.
			Assert.Equal(100, Data(GameManager.ROLE_DATA.HAIR));
			Assert.Equal("Level1/Hair/Ballet/1/0", hair.sprite.texture.source);
			s.Run("wait 1\n" + Pick("HairColor", 1));
			Assert.Equal(101, Data(GameManager.ROLE_DATA.HAIR));
			Assert.Equal("Level1/Hair/Ballet/1/1", hair.sprite.texture.source);
		}
	}

	[Fact]
	public void BrushThatLeavesTheFaceBeforeTheThresholdDoesNotFinish()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			level.ShowBlusherSidebar();
			level.FocusModelBlusher();
			s.Run("wait 2\n" + Pick("Blusher", 2));
			GameObject brush = GameObject.Find(C + "CoverBlusher/Brush");
			Bounds area = s.Find<SpriteRenderer>(M + "Blusher/Color/TempPainter").bounds;
			Vector2 start = InputDriver.ScreenPoint(brush);
			// A screen point 0.05 world units inside the right edge of the painter's bounds, at
			// its middle height.
			Vector2 edge = Camera.main.WorldToScreenPoint(new Vector3(area.max.x - 0.05f, area.center.y, 0));
			// The brush is lifted upward, reaches the edge, then leaves the area sideways before
			// the paint is complete.
			InputDriver.Drag(new List<Vector2> { start, start + new Vector2(0, 80), edge, edge + new Vector2(200, 0) });
			s.Run("wait 1");
			// Part of the paint counts on the bar, but the blusher value is not saved and the
			// mission is not counted.
			Assert.InRange(level._paintProgressBar.fillAmount, 0.2f, 0.9f);
			Assert.Equal(0, Data(GameManager.ROLE_DATA.BLUSHER));
			Assert.Equal(0, level._missionController._currentMissionDone);

			s.Run(Paint("CoverBlusher/Brush", "Blusher/Color"));
			// A full paint saves the picked item, 2, and counts one mission.
			Assert.Equal(2, Data(GameManager.ROLE_DATA.BLUSHER));
			Assert.Equal(1, level._missionController._currentMissionDone);
		}
	}

	[Fact]
	public void ResetItemOfEyebrowAndLipClearsTheirPaintAndHidesTheBrush()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			level.ShowLipSidebar();
			level.FocusModelLip();
			s.Run("wait 2\n" + Pick("Lip", 1) + Paint("CoverLip/Brush", "Lip/Color"));
			Cleared(s, "CoverLip", "Lip/Color", false);
			s.Run(Pick("Lip", 0));
			// Item 0 clears the part: the main painter is hidden, the temp painter is off, and the
			// brush is parked off screen (anchored x over 1000).
			Cleared(s, "CoverLip", "Lip/Color", true);

			// The lip steps leave the camera on the lip. It returns to the whole model before the
			// eye bar is shown and focused.
			level.FocusModel();
			s.Run("wait 2");
			level._eyeMakeupController.ShowEyebrowBar();
			level.FocusModelEye();
			s.Run("wait 2\n" + Pick("Eyebrow", 1) + Paint("CoverEye/Brush", "Eyebrow"));
			Cleared(s, "CoverEye", "Eyebrow", false);
			s.Run(Pick("Eyebrow", 0));
			Cleared(s, "CoverEye", "Eyebrow", true);
		}
	}

	static void Cleared(Session s, string cover, string part, bool cleared)
	{
		Assert.Equal(!cleared, s.Find<SpriteRenderer>(M + part + "/MainPainter").enabled);
		// A brush past x 1000 is treated as hidden.
		Assert.Equal(cleared, s.Find<RectTransform>(C + cover + "/Brush").anchoredPosition.x > 1000);
		if (cleared)
		{
			Assert.False(s.Find<SpriteRenderer>(M + part + "/TempPainter").enabled);
		}
	}

	[Fact]
	public void EyeTaskCountsOnlyAfterAllThreeEyeTools()
	{
		using (Session s = new Session(5))
		{
			Level1CanvasController level = Enter(s);
			MissionController mission = level._missionController;
			level._eyeMakeupController.SetShowBenchBar(true);
			level.FocusModelEye();
			// Each eye tool saves its own value, but the mission count stays 0 until all three are
			// used.
			s.Run("wait 2\n" + Paint("EyeBench/ToolEyeshadow", "Eyeshadow/Color"));
			Assert.Equal(1, Data(GameManager.ROLE_DATA.EYESHADOW));
			s.Run(Open("EyeBench/ToolEyebrow") + Pick("Eyebrow", 1) + Paint("CoverEye/Brush", "Eyebrow"));
			Assert.Equal(1, Data(GameManager.ROLE_DATA.EYEBROW));
			Assert.Equal(0, mission._currentMissionDone);
			// Eyelash needs only a pick, no painting, and completes the eye task.
			s.Run(Open("EyeBench/ToolEyelash") + Pick("Eyelash", 2));
			Assert.Equal(2, Data(GameManager.ROLE_DATA.EYELASH));
			Assert.Equal(1, mission._currentMissionDone);
			s.Run(Close("CoverEye"));
			// The done mark appears on the bench once the eye cover is closed.
			Assert.NotNull(GameObject.Find(C + "Bench/MissionDoneMark_ToolEye"));
		}
	}
}
