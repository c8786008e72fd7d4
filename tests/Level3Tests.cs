/*
 * Plays level 3, designing the Ballet stage: music, backdrop, floor, soundbox and lighting. It
 * checks what each target shows, the saved Stage_ values, and that the saved music plays when the
 * scene is entered again. It reuses Level2Tests for entering the scene and for checking when an
 * asset is released. The two Shows overloads report a UI Image or a scene SpriteRenderer by
 * texture source, or "off" when hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level3Tests
{
	static Session Enter()
	{
		// The dancer has passed level 2, so level 3 opens as the map would open it.
		return Level2Tests.Enter(GameManager.RoleType.Ballet, 2, "SceneLevel3");
	}

	static string Shows(Image image)
	{
		return image.enabled ? image.sprite.texture.source : "off";
	}

	static string Shows(string path)
	{
		SpriteRenderer sprite = GameObject.Find(path).GetComponent<SpriteRenderer>();
		return sprite.enabled ? sprite.sprite.texture.source : "off";
	}

	static string Pick(Session s, string part, int item)
	{
		// Opens the tool, picks the item, and returns the script's output so the played music can
		// be checked.
		return s.Run(string.Format("tap Level3Canvas/Bench/Tool{0}\nwait 1.2\ntap Level3Canvas/Sidebar/Bar{0}/Item{1}\nwait 0.5", part, item));
	}

	[Fact]
	public void DesigningTheStageSavesItAndPlaysTheMusicOnReturn()
	{
		using (Session s = Enter())
		{
			Image top = s.Find<Image>("Level3Canvas/Floor/FloorTop"), bottom = s.Find<Image>("Level3Canvas/Floor/FloorBottom");
			Assert.Contains("music: BgMusic/Ballet/4", Pick(s, "Music", 4));
			s.Run("tap Level3Canvas/Sidebar/BtnClose\nwait 2");
			Pick(s, "Backdrop", 2);
			Assert.Equal("Level3/Backdrop/2", Shows("Stage/Backdrop"));
			s.Run("tap Level3Canvas/Sidebar/BtnClose\nwait 2");
			Pick(s, "Floor", 1);
			Assert.Equal("Level3/Floor/1", Shows(top));
			// Half a second after the pick, the new floor shows on FloorTop, partly filled over
			// the old floor (0) still on FloorBottom.
			Assert.InRange(top.fillAmount, 0.1f, 0.9f);
			Assert.Equal("Level3/Floor/0", Shows(bottom));
			s.Run("wait 1");
			// When the fill ends, the new floor moves to FloorBottom and FloorTop is hidden.
			Assert.Equal("off", Shows(top));
			Assert.Equal("Level3/Floor/1", Shows(bottom));
			s.Run("tap Level3Canvas/Sidebar/BtnClose\nwait 2");
			Pick(s, "Soundbox", 2);
			// One soundbox pick sets both the left and the right image.
			Assert.Equal("Level3/Soundbox/left/2", Shows("Stage/Soundboxes/Left"));
			Assert.Equal("Level3/Soundbox/right/2", Shows("Stage/Soundboxes/Right"));
			s.Run("tap Level3Canvas/Sidebar/BtnClose\nwait 2");
			Pick(s, "Lighting", 1);
			Assert.Equal("Level3/Lighting/1", Shows("Stage/Lighting"));
			s.Run("tap Level3Canvas/Sidebar/BtnClose\nwait 2");
			Assert.NotNull(GameObject.Find("Level3Canvas/Bench/MissionDoneMark_ToolLighting"));
			Assert.Contains("scene: SceneMap", s.Run("wait 1\ntap Level3Canvas/BtnNext\nwait 5"));
			// Saved under "Stage_" keys. Ballet's passed level goes from 2 to 3.
			Assert.Equal(new[] { 4, 2, 1, 2, 1, 3 }, new[] { PlayerPrefs.GetInt("Stage_MUSIC"), PlayerPrefs.GetInt("Stage_BACKDROP"),
				PlayerPrefs.GetInt("Stage_FLOOR"), PlayerPrefs.GetInt("Stage_SOUNDBOX"), PlayerPrefs.GetInt("Stage_LIGHTING"), PlayerPrefs.GetInt("Ballet_PASSED_LEVEL") });
			s.Restart();
			s.Run("wait 3");
			Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneLevel3";
			// After a restart, entering level 3 again plays the saved music, 4.
			Assert.Contains("music: BgMusic/Ballet/4", s.Run("wait 4"));
		}
	}

	[Fact]
	public void AMissingFloorOrSoundboxImageHidesItsTargetsAndStillReports()
	{
		using (Session s = Enter())
		{
			// Item 9 has no image. Both floor images and both soundboxes are hidden, but both
			// indices are saved and both tasks count.
			s.Find<ToolFloor>("Level3Canvas/Floor").OnClickSidebarItem(9);
			s.Find<ToolSoundbox>("Stage/Soundboxes").OnClickSidebarItem(9);
			s.Run("wait 0.5");
			Assert.Equal("offoff", Shows(s.Find<Image>("Level3Canvas/Floor/FloorTop")) + Shows(s.Find<Image>("Level3Canvas/Floor/FloorBottom")));
			Assert.Equal("offoff", Shows("Stage/Soundboxes/Left") + Shows("Stage/Soundboxes/Right"));
			Assert.Equal(9, GameManager.Instance.StageFloorIndex);
			Assert.Equal(9, GameManager.Instance.StageSoundboxIndex);
			Assert.Equal(2, s.Find<MissionController>("Level3Canvas/Mission")._currentMissionDone);
			s.Find<ToolFloor>("Level3Canvas/Floor").OnClickSidebarItem(1);
			// 1.5 seconds covers the floor's fill, so the new floor ends on FloorBottom.
			s.Run("wait 1.5");
			Assert.Equal("Level3/Floor/1", Shows(s.Find<Image>("Level3Canvas/Floor/FloorBottom")));
		}
	}

	[Fact]
	public void ThePreviousImageIsReleasedOnlyWhenAnotherReplacesIt()
	{
		using (Session s = Enter())
		{
			// Same release check as level 2, here on Sprite assets for the floor and the left
			// soundbox.
			Level2Tests.CheckRelease(s.Find<ToolFloor>("Level3Canvas/Floor").OnClickSidebarItem, "Level3/Floor/1.png", ResManager.AssetType.Sprite);
			Level2Tests.CheckRelease(s.Find<ToolSoundbox>("Stage/Soundboxes").OnClickSidebarItem, "Level3/Soundbox/left/1.png", ResManager.AssetType.Sprite);
		}
	}
}
