/*
 * Plays level 5, treating the Ballet dancer: tools are dragged from the bench onto targets in the
 * view, with a bone popup, a syringe and an animated model. One test runs all six tasks in order
 * to the map. The others unlock a single tool with Unlock, which skips its earlier tasks, and
 * check one tool's own rules. Drop and Inject build script text that ends with its wait, so steps
 * join into one Session.Run. Progress is read from the MissionController on Level5Canvas.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level5Tests
{
	/// <summary>
	/// T prefixes bench tools, V prefixes drop targets in the view, and Yes confirms the bone
	/// popup.
	/// </summary>
	const string T = "Level5Canvas/Bench/Tools/", V = "Level5View/View/Targets/", Yes = "tap Level5BoneCanvas(Clone)/Popup/BtnYes";

	static Session Enter()
	{
		Session s = Level2Tests.Enter(GameManager.RoleType.Ballet, 4, "SceneLevel5");
		// The scene gets a further 5 seconds after loading before the tests use the bench.
		s.Run("wait 5");
		return s;
	}

	static string Drop(string tool, string target, float hold = 0.3f)
	{
		return string.Format("drag {0}{1} {2}{3} hold {4}\nwait 0.5\n", T, tool, V, target, hold);
	}

	static int Done(Session s) { return s.Find<MissionController>("Level5Canvas")._currentMissionDone; }

	/// <summary>Unlocks a tool as its earlier tasks would.</summary>
	static H Unlock<H>(Session s, string tool) where H : Component
	{
		// Unlocks the tool the same way a finished earlier task would, so a test can start from
		// that tool.
		s.Find<MissionController>("Level5Canvas").UnlockBenchTool(s.Find<RectTransform>(T + tool));
		return s.Find<H>(T + tool);
	}

	const string Inject = "tap Level5Canvas/Injecter\nwait 1.3\n";

	[Fact]
	public void Ballet_TreatsAllSixThenNextToMap()
	{
		using (Session s = Enter())
		{
			List<int> counts = new List<int>();
			// The three wounds are treated from 3 down to 1, and the scar task counts once after
			// the last.
			s.Run(Drop("ToolScar", "Wound3", 1.5f) + Drop("ToolScar", "Wound2", 1.5f) + Drop("ToolScar", "Wound1", 1.5f) + "wait 1");
			counts.Add(Done(s));
			s.Run(Drop("ToolHeat", "Forehead") + "wait 4");
			counts.Add(Done(s));
			s.Run(Drop("ToolIce", "ForeheadTop") + "wait 4");
			counts.Add(Done(s));
			// The X-ray opens the bone popup. The task counts only after Yes and the following
			// wait.
			Assert.Contains("popup: Level5BoneCanvas", s.Run(Drop("ToolXRay", "XRay") + "wait 1"));
			s.Run(Yes + "\nwait 4.5");
			counts.Add(Done(s));
			// After four tasks the tool strip has moved to x = -320, paging to the later tools.
			Assert.Equal(-320, s.Find<RectTransform>("Level5Canvas/Bench/Tools").anchoredPosition.x);
			Assert.Contains("sound: Level5/Sound/heartbeat", s.Run(Drop("ToolHeart", "Heart") + "wait 6.5"));
			counts.Add(Done(s));
			// The syringe is placed on the arm, then the injector is tapped three times to empty
			// it.
			s.Run(Drop("ToolInject", "Arm") + "wait 0.5\n" + Inject + Inject + Inject + "wait 2.5");
			counts.Add(Done(s));
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, counts);
			Assert.NotNull(GameObject.Find(T + "MissionDoneMark_ToolInject"));
			Assert.Equal(1f, s.Find<Image>("Level5Canvas/Progress").fillAmount);
			// When all six tasks are done, the model's "hot" slot is hidden.
			Assert.False(s.Find<MeshRenderer>("Level5View/View/Models/Ballet/Slots/hot").enabled);
			Assert.Contains("scene: SceneMap", s.Run("tap Level5Canvas/BtnNext\nwait 5"));
			Assert.Equal(5, GameManager.Instance.RolePassedLevelIndex);
		}
	}

	[Fact]
	public void BenchPagedRightWhileItComesIn_LeftButtonLeadsBack()
	{
		using (Session s = new Session())
		{
			s.Run("wait 3");
			GameManager.Instance.RolePassedLevelIndex = 4;
			Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneLevel5";
			string heard = "";
			// Polls in steps of 0.1 seconds, for at most 6 seconds, until the bench's move-in
			// sound is heard, so BtnRight is tapped while the bench is still coming in.
			for (int i = 0; i < 60 && !heard.Contains("benchbar_move_in"); i++)
			{
				heard = s.Run("wait 0.1");
			}
			s.Run("wait 0.3\ntap Level5Canvas/Bench/BtnRight\nwait 2");
			// Paging back plays no sound and returns the strip to x = 0, with BtnRight shown
			// again.
			Assert.Equal("", s.Run("tap Level5Canvas/Bench/BtnLeft\nwait 1").Trim());
			Assert.Equal(0, s.Find<RectTransform>("Level5Canvas/Bench/Tools").anchoredPosition.x);
			Assert.NotNull(GameObject.Find("Level5Canvas/Bench/BtnRight"));
		}
	}

	[Fact]
	public void PainfulAnimGoesBackToNormalOnlyOnItsOwnEnd()
	{
		using (Session s = Enter())
		{
			Level5ViewController view = s.Find<Level5ViewController>("Level5View");
			UnityArmatureComponent model = s.Find<UnityArmatureComponent>("Level5View/View/Models/Ballet");
			view.PlayPainfulAnim();
			// After PlayPainfulAnim, the model ends on "huxi".
			s.Run("wait 2.5");
			Assert.Equal("huxi", model.animation.lastAnimationName);
			view.JustPlayPainfulAnim();
			s.Run("wait 2.5");
			// JustPlayPainfulAnim leaves the last animation as "syringes", without the return that
			// PlayPainfulAnim has.
			Assert.Equal("syringes", model.animation.lastAnimationName);
		}
	}

	[Fact]
	public void ToolDroppedOffItsTarget_NotDoneAndComesBack()
	{
		using (Session s = Enter())
		{
			int notDone = 0;
			Unlock<ToolHeat>(s, "ToolHeat").OnNotDone.AddListener(() => notDone++);
			// The heat tool dropped on the X-ray target does not count.
			s.Run(Drop("ToolHeat", "XRay") + "wait 1.5");
			Assert.Equal(1, notDone);
			Assert.Equal(0, Done(s));
			// The tool returns to its bench spot (-80, -330), and the view's scale stays at one.
			Assert.Equal(new Vector2(-80, -330), s.Find<RectTransform>(T + "ToolHeat").anchoredPosition);
			Assert.Equal(Vector3.one, GameObject.Find("Level5View/View").transform.localScale);
		}
	}

	[Fact]
	public void BonePopupNo_NotDone_XRayUsableAgain()
	{
		using (Session s = Enter())
		{
			Unlock<ToolXRay>(s, "ToolXRay");
			Assert.Contains("popup: Level5BoneCanvas", s.Run(Drop("ToolXRay", "XRay") + "wait 1"));
			// No closes the popup and counts nothing. The X-ray image stays enabled, so the tool
			// can be used again.
			s.Run("tap Level5BoneCanvas(Clone)/Popup/BtnNo\nwait 1.5");
			Assert.Null(GameObject.Find("Level5BoneCanvas(Clone)"));
			Assert.Equal(0, Done(s));
			Assert.True(s.Find<Image>(T + "ToolXRay").enabled);
			Assert.Contains("popup: Level5BoneCanvas", s.Run(Drop("ToolXRay", "XRay") + "wait 1"));
			s.Run(Yes + "\nwait 4");
			Assert.Equal(1, Done(s));
		}
	}

	[Fact]
	public void WoundCountsOnce_TipMovesToNext()
	{
		using (Session s = Enter())
		{
			List<int> wounds = new List<int>();
			s.Find<ToolScar>(T + "ToolScar").OnDoneOne.AddListener(wounds.Add);
			// A held drop on Wound3 reports 3, removes the wound object and hides the hurt_3 slot.
			s.Run(Drop("ToolScar", "Wound3", 2.5f));
			Assert.Equal(new[] { 3 }, wounds);
			Assert.Null(GameObject.Find(V + "Wound3"));
			Assert.False(s.Find<MeshRenderer>("Level5View/View/Models/Ballet/Slots/hurt_3").enabled);
			// The tip moves 1 unit above the next wound, Wound2, in local space.
			Assert.Equal(GameObject.Find(V + "Wound2").transform.localPosition + new Vector3(0, 1, 0), GameObject.Find(V + "Tip").transform.localPosition);
			// Single wounds do not count toward the mission. It counts after all three.
			Assert.Equal(0, Done(s));
			s.Run(Drop("ToolScar", "Wound2", 1.5f) + Drop("ToolScar", "Wound1", 1.5f) + "wait 1");
			Assert.Equal(new[] { 3, 2, 1 }, wounds);
			Assert.Equal(1, Done(s));
		}
	}

	[Fact]
	public void SyringeEmptiesInThreeSteps_UsableAgain()
	{
		using (Session s = Enter())
		{
			int done = 0;
			Unlock<ToolInject>(s, "ToolInject").OnDone.AddListener(() => done++);
			// The bench is paged right, where the syringe tool sits.
			s.Run("tap Level5Canvas/Bench/BtnRight\nwait 1");
			Image liquid = s.Find<Image>("Level5Canvas/Injecter/Liquid");
			for (int round = 1; round <= 2; round++)
			{
				s.Run(Drop("ToolInject", "Arm") + "wait 0.5");
				Assert.Equal(1f, liquid.fillAmount);
				List<float> fills = new List<float>();
				for (int i = 0; i < 3; i++)
				{
					s.Run(Inject);
					fills.Add((float)System.Math.Round(liquid.fillAmount, 2));
				}
				Assert.Equal("syringes", s.Find<UnityArmatureComponent>("Level5View/View/Models/Ballet").animation.lastAnimationName);
				// Each tap empties part of the syringe: 1 to 0.6, then 0.3, then 0. The values are
				// rounded to two places before comparing.
				Assert.Equal(new[] { 0.6f, 0.3f, 0f }, fills);
				Assert.Equal(round, done);
				// When empty, OnDone fires and the injector moves out of view to (2000, 2000). The
				// 2-second wait lets the next round start.
				Assert.Equal(new Vector2(2000, 2000), s.Find<RectTransform>("Level5Canvas/Injecter").anchoredPosition);
				s.Run("wait 2");
			}
			// Two full rounds count the inject task only once.
			Assert.Equal(1, Done(s));
		}
	}
}
