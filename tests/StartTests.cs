/*
 * Checks the start of the game as the player meets it: launch to home, Play through loading to the
 * opening, picking a dancer, and the model rules underneath. Slot reads what a dancer's slot
 * shows, and Model instantiates a model prefab and calls Init with an optional callback. The hair
 * tests set GameManager's hair index before each Model call, because the model reads it when it
 * initializes. LoadingRecordsTheSceneItLeaves traces how the loading screens set LastSceneType.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using GM = GameManager;

/// <summary>The start (launch, home, opening) through the player's scenes and taps, and the rules under them.</summary>
public class StartTests
{
	/// <summary>What a dancer's slot shows: its texture's source, or null when the slot is hidden.</summary>
	static string Slot(Transform model, string slot)
	{
		MeshRenderer r = model.Find("Slots/" + slot).GetComponent<MeshRenderer>();
		// Gives null for a hidden slot, "-" for a shown slot with no texture, and otherwise the
		// texture's source.
		return !r.enabled ? null : r.material.mainTexture == null ? "-" : r.material.mainTexture.source;
	}

	static ModelHandler Model(string prefab, CallbackType.CallbackV done = null)
	{
		ModelHandler model = Object.Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<ModelHandler>();
		model.Init(done);
		return model;
	}

	[Fact]
	public void LaunchReachesTheHomeScreen()
	{
		using (Session s = new Session(1))
		{
			s.Run("wait 3");
			// The "sc" prefix keeps both the scene and screen lines, in the order they were
			// printed.
			Assert.Equal(new[] { "scene: SceneLaunch", "scene: SceneHome", "screen: screen_home" }, s.Printed.Where(p => p.StartsWith("sc")).ToArray());
			Assert.Null(GameObject.Find("LoadingDefault(Clone)"));
			Assert.Equal(new Vector2(0, 330), s.Find<RectTransform>("HomeCanvas/TitleBg").anchoredPosition);
			Assert.Equal(new Vector2(-170, 330), s.Find<RectTransform>("HomeCanvas/TitleBallet").anchoredPosition);
			Assert.Equal(new Vector2(170, 330), s.Find<RectTransform>("HomeCanvas/TitleHiphop").anchoredPosition);
			Assert.Equal(Vector3.one, s.Find<RectTransform>("HomeCanvas/TitleVS").localScale);
			Assert.True(s.Find<RectTransform>("HomeCanvas/BtnPlay").localScale.x > 0.7f);
			Assert.True(GameObject.Find("HomeCanvas/SimulateBanner").activeInHierarchy);
		}
	}

	[Fact]
	public void PlayLeadsThroughLoadingToTheOpening()
	{
		using (Session s = new Session(1))
		{
			s.Run("wait 3");
			string said = s.Run("tap HomeCanvas/BtnPlay");
			Assert.NotNull(GameObject.Find("LoadingCustom(Clone)"));
			said += s.Run("wait 2");
			Assert.Contains("scene: SceneOpening", said);
			Assert.Contains("screen: screen_noncore_story", said);
			Assert.Null(GameObject.Find("LoadingCustom(Clone)"));
			Assert.NotNull(GameObject.Find("OpeningCanvas"));
		}
	}

	[Fact]
	public void OpeningLoadsTheDancersAndPickingHiphopLeadsToTheMap()
	{
		using (Session s = new Session(1))
		{
			s.Run("wait 3\ntap HomeCanvas/BtnPlay");
			Assert.Contains("sound: Sound/VO/mc_story", s.Run("wait 6"));
			Transform ballet = GameObject.Find("Models/Ballet").transform, hiphop = GameObject.Find("Models/Hiphop").transform;
			Assert.NotNull(GameObject.Find("Models/MC"));
			Assert.True(Vector3.Distance(new Vector3(-3.02f, -3.93f, 0), ballet.localPosition) < 0.01f);
			Assert.Equal("Model/Ballet/Makeup/hair/1/0.png", Slot(ballet, "hair"));
			Assert.Equal("Model/Hiphop/Cloth/top/0", Slot(hiphop, "top"));
			// BtnNext does not exist until a dancer is picked.
			Assert.Null(GameObject.Find("OpeningCanvas/BtnNext"));

			s.Run("tap OpeningCanvas/BtnHiphop\nwait 0.6");
			Assert.Equal(GM.RoleType.Hiphop, GM.Instance.Role);
			Assert.Equal(Vector3.one, s.Find<Transform>("OpeningCanvas/BtnNext").localScale);
			// Setting another value first shows that leaving the opening through BtnNext sets
			// START, not that START was already there.
			GM.Instance.LastSceneType = LockManager.SCENE_TYPE.LEVEL_1;
			s.Run("tap OpeningCanvas/BtnNext");
			Assert.Equal("SceneMap", Object.FindObjectOfType<Loading>()._nextSceneName);
			Assert.Equal(LockManager.SCENE_TYPE.START, GM.Instance.LastSceneType);
			Assert.Contains("scene: SceneMap", s.Run("wait 0.1"));
		}
	}

	[Fact]
	public void ModelHandlerUnpacksHairAndLoadsImageZeroForHiphopPairs()
	{
		using (Session s = new Session(1))
		{
			s.Run("wait 1");
			GM.Instance.RoleHairIndex = 305;
			GM.Instance.Role = GM.RoleType.Hiphop;
			GM.Instance.RoleHairIndex = 305;
			ModelHandler ballet = Model("ModelFull/Ballet"), hiphop305 = Model("ModelFull/Hiphop");
			// For Hiphop, 405 fills the hair slot from folder 4 while 305 and 105 fill hair_d,
			// always with image 0.
			GM.Instance.RoleHairIndex = 405;
			ModelHandler hiphop405 = Model("ModelFull/Hiphop");
			GM.Instance.RoleHairIndex = 105;
			ModelHandler hiphop105 = Model("ModelFull/Hiphop");
			s.Run("wait 0.2");

			Assert.Equal("Model/Ballet/Makeup/hair/3/5.png", Slot(ballet.transform, "hair"));
			Assert.Equal("Model/Ballet/Makeup/lip/0.png", Slot(ballet.transform, "lip"));
			string[] hair = { "hair", "hair_d", "hair_l", "hair_r" };
			Assert.Equal(new[] { null, "Model/Hiphop/Makeup/hair_d/3/0.png", null, null }, hair.Select(h => Slot(hiphop305.transform, h)));
			Assert.Equal(new[] { "Model/Hiphop/Makeup/hair/4/0.png", null, null, null }, hair.Select(h => Slot(hiphop405.transform, h)));
			Assert.Equal(new[] { null, "Model/Hiphop/Makeup/hair_d/1/0.png", null, null }, hair.Select(h => Slot(hiphop105.transform, h)));
		}
	}

	[Fact]
	public void DressupChainCallsBackWhenAClothTypeIsMissing()
	{
		using (Session s = new Session(1))
		{
			// Registers a test prefab that is Ballet with its shoe ModelCloth removed, so the
			// dress-up chain meets a missing cloth type.
			Resources.RegisterPrefab("Test/BalletNoShoe", () =>
			{
				GameObject go = Object.Instantiate(Resources.Load<GameObject>("ModelFull/Ballet"));
				Object.DestroyImmediate(go.GetComponents<ModelCloth>().Single(c => c._clothType == ModelHandler.CLOTH_TYPE.SHOE));
				return go;
			});
			s.Run("wait 1");
			bool called = false;
			ModelHandler model = Model("Test/BalletNoShoe", () => called = true);
			s.Run("wait 0.5");
			// The callback still fires; the shoe_l slot stays shown with no texture, and the
			// bracelet after it still loads.
			Assert.True(called);
			Assert.Equal("-", Slot(model.transform, "shoe_l"));
			Assert.Equal("Model/Ballet/Cloth/bracelet/0", Slot(model.transform, "bracelet"));
		}
	}

	[Fact]
	public void LoadingRecordsTheSceneItLeaves()
	{
		using (Session s = new Session(1))
		{
			s.Run("wait 3");
			// Leaving home through LoadingCustom sets START over MAP; leaving the map through
			// LoadingDefault then sets MAP.
			GM.Instance.LastSceneType = LockManager.SCENE_TYPE.MAP;
			Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneMap";
			Assert.Contains("scene: SceneMap", s.Run("wait 3"));
			Assert.Equal(LockManager.SCENE_TYPE.START, GM.Instance.LastSceneType);
			Object.Instantiate(Resources.Load<Loading>("LoadingDefault"))._nextSceneName = "SceneHome";
			Assert.Contains("scene: SceneHome", s.Run("wait 0.2"));
			Assert.Equal(LockManager.SCENE_TYPE.MAP, GM.Instance.LastSceneType);
		}
	}
}
