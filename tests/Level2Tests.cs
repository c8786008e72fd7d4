/*
 * Plays level 2, dressing the Hiphop dancer, through taps and direct sidebar calls, and checks
 * what each clothing slot shows and what is saved. Shows reads a slot's mesh renderer and reports
 * its texture source, or "off" when the slot is hidden. Enter, Loaded and CheckRelease are
 * internal and are reused by Level3Tests. CheckRelease decides whether ResManager still keeps a
 * texture by whether loading the same url hands back the same Asset object.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Level2Tests
{
	static readonly string[] Parts = { "Top", "Bottom", "Headwear", "Shoe", "Bracelet" };

	/// <summary>A game at home whose dancer has passed the level before; then the map's way into the scene.</summary>
	internal static Session Enter(GameManager.RoleType role, int passed, string scene)
	{
		// No seed is given here. The role and passed level are set on the home screen before the
		// scene loads, so the scene starts with them.
		Session s = new Session();
		s.Run("wait 3");
		GameManager.Instance.Role = role;
		GameManager.Instance.RolePassedLevelIndex = passed;
		UnityEngine.Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = scene;
		s.Run("wait 4");
		return s;
	}

	/// <summary>Loads the url as the game does; the same Asset object comes back while ResManager keeps it.</summary>
	internal static ResManager.Asset Loaded(string url, ResManager.AssetType type)
	{
		ResManager.Asset got = null;
		// No failure callback is passed, so got stays null when the load does not succeed.
		ResManager.Instance.LoadAsset(new ResManager.Asset(url, type), a => got = a);
		// Time is advanced with EngineLoop directly, because the session is not passed in.
		EngineLoop.Run(0.1f);
		return got;
	}

	/// <summary>Picks item 1, item 1 again, then 2: the first asset stays kept until the second replaces it.</summary>
	internal static void CheckRelease(Action<int> pick, string url, ResManager.AssetType type)
	{
		pick(1);
		// Each pick is followed by 1.5 seconds so that its load and swap finish before the check.
		EngineLoop.Run(1.5f);
		ResManager.Asset first = Loaded(url, type);
		pick(1);
		EngineLoop.Run(1.5f);
		Assert.Same(first, Loaded(url, type));
		// Picking the same item again neither releases nor reloads the asset.
		Assert.True(first.cached);
		pick(2);
		EngineLoop.Run(1.5f);
		// Only a different item drops the first asset, and a new load then returns a new object.
		Assert.False(first.cached);
		Assert.NotSame(first, Loaded(url, type));
	}

	static MeshRenderer Slot(string slot)
	{
		return GameObject.Find("View/ModelParent/Hiphop/Slots/" + slot).GetComponent<MeshRenderer>();
	}

	static string Shows(string slot)
	{
		return Slot(slot).enabled ? Slot(slot).material.mainTexture.source : "off";
	}

	static ToolChangeCloth Cloth(Session s, string part)
	{
		return s.Find<ToolChangeCloth>("Level2View/Tool" + part);
	}

	[Fact]
	public void DressingUpAllFiveSavesThemAndPassesTheLevel()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop, 1, "SceneLevel2"))
		{
			for (int p = 0; p < Parts.Length; p++)
			{
				// Parts are picked in order with items p % 2 + 1, that is 1, 2, 1, 2, 1.
				string said = s.Run(string.Format("tap Level2Canvas/Bench/Tool{0}\nwait 1.2\ntap Level2Canvas/Sidebar/Bar{0}/Item{1}\nwait 1\n" +
					"tap Level2Canvas/Sidebar/BtnClose\nwait 2", Parts[p], p % 2 + 1));
				// The first task's praise ends in "1". Later tasks are checked only for the praise
				// folder.
				Assert.Contains("sound: Sound/VO/Praise/" + (p == 0 ? "1" : ""), said);
				Assert.NotNull(GameObject.Find("Level2Canvas/Bench/MissionDoneMark_Tool" + Parts[p]));
			}
			Assert.Equal("Model/Hiphop/Cloth/top/1", Shows("top"));
			Assert.Equal("Model/Hiphop/Cloth/bottom/2", Shows("bottom"));
			Assert.Equal("Model/Hiphop/Cloth/headwear/1", Shows("headwear"));
			// The shoe tool fills two slots, left and right, from one pick.
			Assert.Equal("Model/Hiphop/Cloth/shoe_l/2", Shows("shoe_l"));
			Assert.Equal("Model/Hiphop/Cloth/shoe_r/2", Shows("shoe_r"));
			Assert.Equal("Model/Hiphop/Cloth/bracelet/1", Shows("bracelet"));
			Assert.Equal(1f, s.Find<UnityEngine.UI.Image>("Level2Canvas/Progress").fillAmount);
			Assert.Contains("scene: SceneMap", s.Run("wait 1\ntap Level2Canvas/BtnNext\nwait 5"));
			// Saved under "Hiphop_" keys. PASSED_LEVEL goes from the 1 set in Enter to 2.
			Assert.Equal(new[] { 1, 2, 1, 2, 1, 2 }, new[] { "TOP", "BOTTOM", "HEADWEAR", "SHOE", "BRACELET", "PASSED_LEVEL" }
				.Select(d => PlayerPrefs.GetInt("Hiphop_" + d)));
		}
	}

	[Fact]
	public void AMissingTextureHidesTheSlotAndStillCountsTheTask()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop, 1, "SceneLevel2"))
		{
			// Item 7 has no texture, so the slot is hidden. The index is still saved and the task
			// still counts.
			Cloth(s, "Top").OnClickSidebarItem(7);
			s.Run("wait 0.5");
			Assert.Equal("off", Shows("top"));
			Assert.Equal(7, GameManager.Instance.RoleTopIndex);
			Assert.Equal(1, s.Find<MissionController>("Level2Canvas/Mission")._currentMissionDone);
			// Item 0 has a texture, and the slot shows again.
			Cloth(s, "Top").OnClickSidebarItem(0);
			s.Run("wait 0.5");
			Assert.Equal("Model/Hiphop/Cloth/top/0", Shows("top"));
		}
	}

	[Fact]
	public void OnlyTheLastSlotsLoadReports()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop, 1, "SceneLevel2"))
		{
			int reports = 0;
			// Shoe loads two slots but OnTriggerChangeDone fires once per pick, even when the
			// texture is missing.
			Cloth(s, "Shoe").OnTriggerChangeDone.AddListener(i => reports++);
			Cloth(s, "Shoe").OnClickSidebarItem(1);
			s.Run("wait 0.5");
			Assert.Equal(1, reports);
			Assert.Equal("Model/Hiphop/Cloth/shoe_l/1", Shows("shoe_l"));
			Cloth(s, "Shoe").OnClickSidebarItem(7);
			s.Run("wait 0.5");
			Assert.Equal(2, reports);
			Assert.Equal("off", Shows("shoe_l"));
			Assert.Equal("off", Shows("shoe_r"));
		}
	}

	[Fact]
	public void ThePreviousTextureIsReleasedOnlyWhenAnotherReplacesIt()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop, 1, "SceneLevel2"))
		{
			CheckRelease(Cloth(s, "Top").OnClickSidebarItem, "Model/Hiphop/Cloth/top/1.png", ResManager.AssetType.TEXTURE);
		}
	}
}
