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
		_bought = true;
		done(true);
	}

	public void Dispose() { Instance = _before; }
}

public class LockTests
{
	const string Syringe = "Level5Canvas/Bench/Tools/ToolInject";

	static Session Level5()
	{
		Session s = Level2Tests.Enter(GameManager.RoleType.Ballet, 4, "SceneLevel5");
		s.Run("wait 5\ntap Level5Canvas/Bench/BtnRight\nwait 1");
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
			GameManager.Instance.SaveRoleData();
			s.Restart();
			s.Run("wait 3\ntap HomeCanvas/BtnPlay\nwait 6\ntap OpeningCanvas/BtnBallet\ntap OpeningCanvas/BtnNext\nwait 5");
			Transform entries = GameObject.Find("MapCanvas/BalletEntries").transform;
			Assert.Equal(new[] { true, true, true, true, false, false }, Enumerable.Range(0, 6).Select(i => entries.GetChild(i).Find("Btn").GetComponent<UnityEngine.UI.Image>().raycastTarget));
			string slots = "Models/Ballet/Slots/";
			Assert.Equal("Model/Ballet/Makeup/hair/2/1.png", s.Find<MeshRenderer>(slots + "hair").material.mainTexture.source);
			Assert.Equal("Model/Ballet/Makeup/eyeshadow/2.png", s.Find<MeshRenderer>(slots + "eyeshadow").material.mainTexture.source);
			Assert.Equal("Model/Ballet/Cloth/top/2", s.Find<MeshRenderer>(slots + "top").material.mainTexture.source);
		}
	}

	[Fact]
	public void UnpaidAnswerKeepsTheToolLockedAndTheShop()
	{
		using (Session s = Level5())
		{
			string said = s.Run("tap " + Syringe + "\nwait 0.5");
			Assert.Contains("popup: NetLoading", said);
			Assert.NotNull(GameObject.Find("NetLoading(Clone)"));
			s.Run("wait 1");
			Assert.Null(GameObject.Find("NetLoading(Clone)"));
			Assert.True(s.Find<LockItemKit>(Syringe).IsLock());
			Assert.NotNull(GameObject.Find(Syringe + "/Lock"));
			Assert.False(s.Find<UGUIDrag>(Syringe).canDrag);
			Assert.NotNull(GameObject.Find("Level5Canvas/SimulateBanner"));
			Home(s);
			Assert.NotNull(GameObject.Find("HomeCanvas/RightBottom/BtnShop"));
			Assert.NotNull(GameObject.Find("HomeCanvas/SimulateBanner"));
		}
	}

	[Fact]
	public void PaidAnswerUnlocksTheToolAndHidesShopAndBanner()
	{
		using (new PaidStore())
		using (Session s = Level5())
		{
			Assert.True(s.Find<LockItemKit>(Syringe).IsLock());
			s.Run("tap " + Syringe + "\nwait 0.5");
			Assert.False(s.Find<LockItemKit>(Syringe).IsLock());
			Assert.Null(GameObject.Find(Syringe + "/Lock"));
			Assert.True(LockManager.Instance.IsFullUnlocked());
			Assert.True(s.Find<LockItemHandler>("SceneLevel5Manager").IsAllUnlock());
			Home(s);
			Assert.Null(GameObject.Find("HomeCanvas/RightBottom/BtnShop"));
			Assert.Null(GameObject.Find("HomeCanvas/SimulateBanner"));
			ButtonManager buttons = s.Find<ButtonManager>("SceneHomeManager");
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
			NetLoading.Remove(0.5f);
			s.Run("wait 0.3");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<NetLoading>());
			s.Run("wait 0.3");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<NetLoading>());
			NetLoading.Show();
			s.Run("wait 0.1");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<NetLoading>());
		}
	}
}
