/*
 * Checks saved progress across a restart, the lock on paid content under an unpaid and a paid
 * store answer, and the NetLoading overlay. PaidStore swaps itself in as StoreService.Instance
 * when it is built and puts the earlier store back on Dispose. It has to be created before the
 * Session, as the nested usings do, so the level sees it. Level3 enters level 3 with its music
 * list open, and Home loads the home scene, so the unlock's effect on the shop and banner can be
 * checked there.
 */
using System;
using System.Linq;
using Plugins;
using UnityEngine;
using Xunit;

/// <summary>A store that answers paid: test code only (the game's store stand-in always answers unpaid).</summary>
public class PaidStore : StoreService, IDisposable
{
	readonly StoreService _before = Instance;
	bool _bought;

	public PaidStore(bool bought = false)
	{
		_bought = bought;
		Instance = this;
	}

	public override bool IsPurchased(string productId) { return _bought; }

	public override void Purchase(string productId, Action<bool> done)
	{
		// A purchase always succeeds and marks the item bought, so later IsPurchased calls answer
		// true.
		_bought = true;
		done(true);
	}

	public void Dispose() { Instance = _before; }
}

public class LockTests
{
	const string Song = "Level3Canvas/Sidebar/BarMusic/Item6";

	/// <summary>Level 3 with its music list open: the last song is sold with the full unlock.</summary>
	static Session Level3()
	{
		// Reuses level 2's entry helper with seed 2 to load SceneLevel3 as Ballet.
		Session s = Level2Tests.Enter(GameManager.RoleType.Ballet, 2, "SceneLevel3");
		s.Run("wait 2\ntap Level3Canvas/Bench/ToolMusic\nwait 1.2");
		return s;
	}

	static Session Home(Session s)
	{
		UnityEngine.Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneHome";
		s.Run("wait 4");
		return s;
	}

	[Fact]
	public void SavedProgressComesBackOnTheMapAfterARestart()
	{
		using (Session s = new Session())
		{
			GameManager.Instance.RolePassedLevelIndex = 3;
			GameManager.Instance.RoleHairIndex = 201;
			GameManager.Instance.RoleEyeshadowIndex = 2;
			GameManager.Instance.RoleTopIndex = 2;
			// Writes the indices to the saved data; Restart keeps the same DataDir, so the new
			// game reads them back.
			GameManager.Instance.SaveRoleData();
			s.Restart();
			s.Run("wait 3\ntap HomeCanvas/BtnPlay\nwait 6\ntap OpeningCanvas/BtnBallet\ntap OpeningCanvas/BtnNext\nwait 5");
			Transform entries = GameObject.Find("MapCanvas/BalletEntries").transform;
			// With 3 levels passed, the first four map entries take taps: the passed levels plus
			// the next one.
			Assert.Equal(new[] { true, true, true, true, false, false }, Enumerable.Range(0, 6).Select(i => entries.GetChild(i).Find("Btn").GetComponent<UnityEngine.UI.Image>().raycastTarget));
			string slots = "Models/Ballet/Slots/";
			// Hair index 201 is shown from hair folder 2, image 1.
			Assert.Equal("Model/Ballet/Makeup/hair/2/1.png", s.Find<MeshRenderer>(slots + "hair").material.mainTexture.source);
			Assert.Equal("Model/Ballet/Makeup/eyeshadow/2.png", s.Find<MeshRenderer>(slots + "eyeshadow").material.mainTexture.source);
			Assert.Equal("Model/Ballet/Cloth/top/2", s.Find<MeshRenderer>(slots + "top").material.mainTexture.source);
		}
	}

	[Fact]
	public void UnpaidAnswerKeepsTheToolLockedAndTheShop()
	{
		using (Session s = Level3())
		{
			// The tap on a locked song shows NetLoading while the store is asked; the overlay is
			// gone after another second.
			string said = s.Run("tap " + Song + "\nwait 0.5");
			Assert.Contains("popup: NetLoading", said);
			Assert.NotNull(GameObject.Find("NetLoading(Clone)"));
			said += s.Run("wait 1");
			Assert.Null(GameObject.Find("NetLoading(Clone)"));
			Assert.True(s.Find<LockItemKit>(Song).IsLock());
			Assert.NotNull(GameObject.Find(Song + "/Lock"));
			Assert.DoesNotContain("music: BgMusic/Ballet/6", said);
			Assert.NotNull(GameObject.Find("Level3Canvas/SimulateBanner"));
			Home(s);
			Assert.NotNull(GameObject.Find("HomeCanvas/RightBottom/BtnShop"));
			Assert.NotNull(GameObject.Find("HomeCanvas/SimulateBanner"));
		}
	}

	[Fact]
	public void PaidAnswerUnlocksTheToolAndHidesShopAndBanner()
	{
		using (new PaidStore())
		using (Session s = Level3())
		{
			// It is still locked before the tap, because PaidStore was built with bought set to
			// false.
			Assert.True(s.Find<LockItemKit>(Song).IsLock());
			s.Run("tap " + Song + "\nwait 0.5");
			Assert.False(s.Find<LockItemKit>(Song).IsLock());
			Assert.Null(GameObject.Find(Song + "/Lock"));
			Assert.True(LockManager.Instance.IsFullUnlocked());
			Assert.True(s.Find<LockItemHandler>("SceneLevel3Manager").IsAllUnlock());
			Assert.Contains("music: BgMusic/Ballet/6", s.Run("tap " + Song + "\nwait 0.5"));
			Home(s);
			Assert.Null(GameObject.Find("HomeCanvas/RightBottom/BtnShop"));
			Assert.Null(GameObject.Find("HomeCanvas/SimulateBanner"));
			ButtonManager buttons = s.Find<ButtonManager>("SceneHomeManager");
			// With the shop button hidden, the privacy-policy button sits at y = -110 and mute
			// takes the shop's old place.
			Assert.Equal(-110, buttons._btnPrivacyPolicy.anchoredPosition.y, 1);
			Assert.Equal(buttons._btnShop.anchoredPosition, buttons._btnMute.anchoredPosition);
		}
	}

	[Fact]
	public void NetLoadingKeepsOneOverlayAndGoesAfterTheDelay()
	{
		using (Session s = new Session())
		{
			s.Run("wait 3");
			NetLoading.Show();
			NetLoading.Show();
			s.Run("wait 0.1");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<NetLoading>());
			// Removal is delayed by 0.5 s: the overlay is still there at 0.3 s and gone by 0.6 s.
			NetLoading.Remove(0.5f);
			s.Run("wait 0.3");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<NetLoading>());
			s.Run("wait 0.3");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<NetLoading>());
			// A Show after a removal creates a new overlay.
			NetLoading.Show();
			s.Run("wait 0.1");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<NetLoading>());
		}
	}
}
