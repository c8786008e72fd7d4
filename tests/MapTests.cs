/*
 * Checks the map: which level entries are lit, the dancer switch, the next-entry highlight, the
 * voice lines and the rate-us popup. Map sets the role and the passed-level count on GameManager
 * and then loads SceneMap directly, so each test controls the data the map reads. Lit walks one
 * role's six entries and checks colour and tap-blocking against a count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
	/// <summary>
	/// Where each dancer stands on the map when it is the chosen one.
	/// </summary>
	static readonly Vector3 BalletPos = new Vector3(-1.9f, -4.26f, 0), HiphopPos = new Vector3(-1.39f, -3.9f, 0);

	/// <summary>Opens the map straight from the running scene, with the game data as the test set it.</summary>
	static MapCanvasController Map(Session s, GameManager.RoleType role = GameManager.RoleType.Ballet, int passed = 0)
	{
		// These must be set before the load, since the scene reads them as it starts.
		GameManager.Instance.Role = role;
		GameManager.Instance.RolePassedLevelIndex = passed;
		SceneManager.LoadScene("SceneMap");
		s.Run("wait 3");
		return s.Find<MapCanvasController>("MapCanvas");
	}

	/// <summary>The first `lit` entries of the role are white and their Btn takes taps; the rest are grey and blocked.</summary>
	static void Lit(string role, int lit)
	{
		Transform group = GameObject.Find("MapCanvas/" + role + "Entries").transform;
		Assert.Equal(6, group.childCount);
		for (int i = 0; i < 6; i++)
		{
			Image[] images = group.GetChild(i).GetComponentsInChildren<Image>();
			Assert.Equal(2, images.Length);
			foreach (Image image in images)
			{
				// A lit entry's images have red at 1; a locked one's are greyed to 0.31.
				Assert.Equal(i < lit ? 1f : 0.31f, image.color.r, 2);
				// Only the Btn image of a lit entry takes raycasts; the other image never does.
				Assert.Equal(image.name == "Btn" && i < lit, image.raycastTarget);
			}
		}
	}

	[Fact]
	public void FreshSaveMapShowsDancerSwitchesRoleAndOpensLevel1()
	{
		using (Session s = new Session(4))
		{
			string said = s.Run("wait 3\ntap HomeCanvas/BtnPlay\nwait 6\ntap OpeningCanvas/BtnBallet\nwait 1\ntap OpeningCanvas/BtnNext\nwait 4");
			Assert.Contains("scene: SceneMap", said);
			Assert.Equal(BalletPos, s.Find<Transform>("Models/Ballet").localPosition);
			// The dancer who was not chosen is moved off screen to x = 2000.
			Assert.Equal(2000, s.Find<Transform>("Models/Hiphop").localPosition.x);
			Lit("Ballet", 1);
			// Dressup is not lit yet, so the tap reaches no raycast target.
			Assert.Contains("the touch landed on nothing", s.Run("tap MapCanvas/BalletEntries/Dressup/Btn"));

			s.Run("tap MapCanvas/BtnSwitch\nwait 2");
			Assert.Equal(GameManager.RoleType.Hiphop, GameManager.Instance.Role);
			Assert.Equal(HiphopPos, s.Find<Transform>("Models/Hiphop").localPosition);
			Assert.Equal(2000, s.Find<Transform>("Models/Ballet").localPosition.x);
			Assert.Null(GameObject.Find("MapCanvas/BalletEntries"));
			Lit("Hiphop", 1);

			s.Run("tap MapCanvas/HiphopEntries/Makeup/Btn");
			Assert.Equal("SceneLevel1", s.Find<Loading>("LoadingCustom(Clone)")._nextSceneName);
		}
	}

	[Fact]
	public void InitBtnEnabledGreysAndBlocksEntriesPastThePassedLevel()
	{
		using (Session s = new Session())
		{
			MapCanvasController map = Map(s);
			foreach (int passed in new[] { 0, 3, 6 })
			{
				map.InitBtnEnabled((RectTransform)map._balletBtn.transform, passed);
				Lit("Ballet", passed);
			}
		}
	}

	[Fact]
	public void ShowEntryLightsTheNextEntryAndNoneWhenAllArePassed()
	{
		using (Session s = new Session())
		{
			MapCanvasController map = Map(s, GameManager.RoleType.Hiphop, 3);
			Lit("Hiphop", 4);
			// With 3 passed, the highlight particle sits on the fourth entry, SkillPractice.
			Assert.Equal(s.Find<RectTransform>("MapCanvas/HiphopEntries/SkillPractice").anchoredPosition, ((RectTransform)map._showEntryParticle.transform).anchoredPosition);
			// Level 4 has no scene: the loading screen asks for it and the engine says it is not in the build.
			string said = s.Run("tap MapCanvas/HiphopEntries/SkillPractice/Btn\nwait 1");
			Assert.Contains("error: Scene 'SceneLevel4' couldn't be loaded", said);

			int from = s.Printed.Count;
			Map(s, GameManager.RoleType.Ballet, 6);
			Lit("Ballet", 6);
			// With all six passed there is no next entry to light, so no shiny sound plays.
			Assert.DoesNotContain("sound: Sound/SFX/shiny", s.Printed.Skip(from));
		}
	}

	[Fact]
	public void TwoQuickSwitchesEndOnTheSecondDancer()
	{
		using (Session s = new Session())
		{
			MapCanvasController map = Map(s);
			// The first switch raises BlockView, which catches further taps until the switch is
			// done.
			map.OnClickSwitchRole();
			Assert.Contains("the touch landed on MapCanvas/BlockView", s.Run("tap MapCanvas/BtnSwitch"));
			// A second call made in code goes through anyway; the role ends back on Ballet, with
			// both switches playing a sound.
			map.OnClickSwitchRole();
			string said = s.Run("wait 2");
			Assert.Equal(GameManager.RoleType.Ballet, GameManager.Instance.Role);
			Assert.Equal(BalletPos, s.Find<Transform>("Models/Ballet").localPosition);
			Assert.Equal(-49, map._switchImage.anchoredPosition.x);
			Assert.False(map._hiphopBtn.activeSelf);
			Assert.False(map._blockView.activeSelf);
			Assert.Equal(2, said.Split('\n').Count(l => l == "sound: Sound/SFX/shiny"));
			Lit("Ballet", 1);
		}
	}

	[Fact]
	public void VoiceLinePlaysFromOpeningAndLevel6Only()
	{
		using (Session s = new Session())
		{
			// Five earlier scene types are tried; only START and LEVEL_6 each play their own voice
			// line.
			foreach (LockManager.SCENE_TYPE from in new[] { LockManager.SCENE_TYPE.START, LockManager.SCENE_TYPE.LEVEL_6, LockManager.SCENE_TYPE.MAP, LockManager.SCENE_TYPE.LEVEL_1, LockManager.SCENE_TYPE.LEVEL_5 })
			{
				GameManager.Instance.LastSceneType = from;
				int at = s.Printed.Count;
				Map(s);
				string[] said = s.Printed.Skip(at).ToArray();
				Assert.Equal(from == LockManager.SCENE_TYPE.START, said.Contains("sound: Sound/VO/first_to_map"));
				Assert.Equal(from == LockManager.SCENE_TYPE.LEVEL_6, said.Contains("sound: Sound/VO/level6_to_map"));
			}
		}
	}

	[Fact]
	public void RateUsShowsOncePerRequestAndWhyShowsTheSecondFrame()
	{
		using (Session s = new Session())
		{
			// The flag is a one-time request: showing the popup clears it, so the later map load
			// shows nothing.
			GameManager.Instance._showRateUsOnMap = true;
			int at = s.Printed.Count;
			Map(s);
			Assert.Equal(1, s.Printed.Skip(at).Count(l => l == "popup: RateUs"));
			Assert.False(GameManager.Instance._showRateUsOnMap);

			RateUsController rate = s.Find<RateUsController>("RateUs(Clone)");
			Assert.Contains("store: review page", s.Run("tap RateUs(Clone)/Popup/BtnRate"));
			s.Run("tap RateUs(Clone)/Popup/BtnWhy\nwait 1");
			Assert.True(rate._frame2.activeSelf && rate._btnNotNow.activeSelf);
			Assert.False(rate._frame1.activeSelf || rate._btnWhy.activeSelf);
			s.Run("tap RateUs(Clone)/Popup/BtnNotNow\nwait 1");
			Assert.Null(GameObject.Find("RateUs(Clone)"));

			at = s.Printed.Count;
			Map(s);
			Assert.DoesNotContain("popup: RateUs", s.Printed.Skip(at));
		}
	}
}
