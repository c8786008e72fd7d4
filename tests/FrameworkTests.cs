/*
 * Checks the shared framework pieces on a session that has reached the home screen: ResManager
 * loading and caching, GameManager's per-role saved values, MissionController progress, and
 * draggable bench tools. Each test builds its objects with Build, drives input through
 * InputDriver, then advances time with Session.Run("wait ...") so that asynchronous loads, tweens
 * and delayed events finish before the asserts. Home, Load, Tool, At and Near wrap the repeated
 * setup and measuring steps. The tests share singletons such as ResManager.Instance and
 * GameManager.Instance, so each one opens its own Session in a using block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using GM = GameManager;
using Asset = ResManager.Asset;

/// <summary>The framework's rules, through objects made as the scenes make them, on the home screen.</summary>
public class FrameworkTests
{
	/// <summary>
	/// The seed fixes the run. The one-second wait lets the home scene start, so the singletons
	/// exist before a test uses them.
	/// </summary>
	static Session Home(int seed)
	{
		Session s = new Session(seed);
		s.Run("wait 1");
		return s;
	}

	static Asset Load(Session s, Asset asset)
	{
		// got stays null until the success callback sets it. The failure callback also sets null,
		// so a file that cannot be loaded comes back as null.
		Asset got = null;
		ResManager.Instance.LoadAsset(asset, a => got = a, a => got = null);
		// The callbacks must not have run yet, because the load completes only when time advances.
		// The 0.1 second wait below lets it finish.
		Assert.Null(got);
		s.Run("wait 0.1");
		return got;
	}

	[Fact]
	public void ResManagerKeepsLoadedAssetsUntilDisposedAndReportsMissingFiles()
	{
		using (Session s = Home(1))
		{
			Asset logo = new Asset("UI/logo.png");
			// The first load hands back the very Asset object that was passed in.
			Assert.Same(logo, Load(s, logo));
			Assert.Equal("UI/logo", logo.sprite.texture.source);
			// A second Asset with the same url gets the already kept object back, not the new one.
			Assert.Same(logo, Load(s, new Asset("UI/logo.png")));
			bool failed = false;
			// The success callback is null here. Only the failure path should run for a
			// STREAMINGASSETS texture that does not exist.
			ResManager.Instance.LoadAsset(new Asset("Model/none.png", ResManager.AssetType.TEXTURE, ResManager.AssetPath.STREAMINGASSETS), null, a => failed = true);
			s.Run("wait 0.1");
			Assert.True(failed);
			Assert.Null(Load(s, new Asset("UI/none.png")));

			ResManager.Instance.DisposeAsset(logo);
			// Once DisposeAsset has run, the same url loads into a new object.
			Assert.NotSame(logo, Load(s, new Asset("UI/logo.png")));
			Asset lip = new Asset("Model/Ballet/Makeup/lip/0.png", ResManager.AssetType.TEXTURE, ResManager.AssetPath.STREAMINGASSETS, true);
			Assert.Same(lip, Load(s, lip));
			Assert.Equal(100, lip.texture.width);
			ResManager.Instance.DisposeAsset(lip);
			// Unlike logo, lip was built with a fourth argument of true. After DisposeAsset, a
			// plain Asset with its url, type and path still gets the same lip object back.
			Assert.Same(lip, Load(s, new Asset(lip.url, lip.type, lip.path)));
		}
	}

	[Fact]
	public void GameManagerKeepsEachRolesValuesSavesThemAndResetsMakeup()
	{
		using (Session s = Home(1))
		{
			GM gm = GM.Instance;
			// Ballet's hair, top and passed-level values are set, then the role switches away.
			// Hiphop reads its own values: hair 100 and top 0.
			gm.Role = GM.RoleType.Ballet;
			gm.RoleHairIndex = 305;
			gm.RoleTopIndex = 2;
			gm.RolePassedLevelIndex = 3;
			gm.Role = GM.RoleType.Hiphop;
			Assert.Equal(100, gm.RoleHairIndex);
			Assert.Equal(0, gm.RoleTopIndex);
			gm.RoleLipIndex = 4;
			gm.RoleEyeshadowIndex = 1;
			gm.SaveRoleData();
			gm.StageFloorIndex = 2;
			gm.SaveStageData();
			gm.Role = GM.RoleType.Ballet;
			Assert.Equal(305, gm.RoleHairIndex);
			// This top value is never saved, so after the restart Ballet's top reads 2, not 7.
			gm.RoleTopIndex = 7;

			// Restart builds a new run that reads back what was saved, so GameManager.Instance is
			// fetched again below.
			s.Restart();
			gm = GM.Instance;
			// The role reads back as Hiphop, the role that was current when the save calls ran,
			// not the later switch to Ballet.
			Assert.Equal(GM.RoleType.Hiphop, gm.Role);
			Assert.Equal(new[] { 305, 2, 3, 4 }, new[] { gm.GetDataValue(GM.RoleType.Ballet, GM.ROLE_DATA.HAIR), gm.GetDataValue(GM.RoleType.Ballet, GM.ROLE_DATA.TOP),
				gm.GetDataValue(GM.RoleType.Ballet, GM.ROLE_DATA.PASSED_LEVEL), gm.RoleLipIndex });
			Assert.Equal(new[] { 2, 1 }, new[] { gm.StageFloorIndex, gm.StageMusicIndex });

			gm.RoleTopIndex = 5;
			// The reset touches only the current role's makeup. Hiphop's hair returns to 100 and
			// lip and eyeshadow to 0, while its top (5) and Ballet's hair (305) keep their values.
			gm.ResetMakeupData();
			Assert.Equal(new[] { 100, 0, 0, 5 }, new[] { gm.RoleHairIndex, gm.RoleLipIndex, gm.RoleEyeshadowIndex, gm.RoleTopIndex });
			Assert.Equal(305, gm.GetDataValue(GM.RoleType.Ballet, GM.ROLE_DATA.HAIR));
		}
	}

	[Fact]
	public void MissionDoneCountsEachNameOnceMovesTheBarAndEndsAfterTheLast()
	{
		using (Session s = Home(1))
		{
			// The mission has 3 tasks and milestones at 1 and 3. The bar starts at 0, and
			// listeners record each milestone reached and each all-done event.
			RectTransform canvas = Build.Canvas("TestCanvas", 10);
			MissionController mission = Build.Add<MissionController>("Mission", canvas);
			mission._progress = Build.Image(Build.Rect("Progress", canvas, 0, 0, 200, 20, ""));
			mission._progress.fillAmount = 0;
			mission._totalMissionCount = 3;
			mission._arrayMilestone = new[] { 1, 3 };
			List<int> milestones = new List<int>();
			int allDone = 0;
			mission.OnMilestone.AddListener(milestones.Add);
			mission.OnAllDone.AddListener(() => allDone++);
			// marks[0] and marks[1] are two different objects that share the name "A".
			GameObject[] marks = new[] { "A", "A", "B", "C", "D" }.Select(n => Build.Rect(n, canvas).gameObject).ToArray();

			mission.MissionDone(marks[0]);
			mission.MissionDone(marks[0]);
			// Three calls come from two objects with one name, and they count once. After the bar
			// animates for 0.6 seconds it reads 1/3 and milestone 1 has fired.
			mission.MissionDone(marks[1]);
			s.Run("wait 0.6");
			Assert.Equal(1 / 3f, mission._progress.fillAmount, 3);
			Assert.Equal(new[] { 1 }, milestones);
			mission.MissionDone(marks[2]);
			mission.MissionDone(marks[3]);
			s.Run("wait 1.8");
			Assert.Equal(1f, mission._progress.fillAmount, 3);
			Assert.Equal(new[] { 1, 3 }, milestones);
			// At 3 of 3 the bar is full and milestone 3 has fired, but OnAllDone comes only after
			// a further delay, by the 0.3 second wait below.
			Assert.Equal(0, allDone);
			s.Run("wait 0.3");
			Assert.Equal(1, allDone);
			// A fourth name beyond the total of 3 changes nothing: no second all-done event and no
			// overfill.
			mission.MissionDone(marks[4]);
			s.Run("wait 2.5");
			Assert.Equal(1, allDone);
			Assert.Equal(1f, mission._progress.fillAmount, 3);
		}
	}

	/// <summary>A bench tool as the levels make one: an image with the tool and its drag.</summary>
	static T Tool<T>(Session s) where T : BaseTool
	{
		RectTransform canvas = Build.Canvas("TestCanvas", 10);
		// The tool is a 100 by 100 raycast-target image at anchored position (0, -300), carrying a
		// UGUIDrag and the tool itself. The short wait lets their start-up run.
		RectTransform rt = Build.Rect("Tool", canvas, 0, -300, 100, 100, "");
		Build.Image(rt).raycastTarget = true;
		rt.gameObject.AddComponent<UGUIDrag>();
		T tool = rt.gameObject.AddComponent<T>();
		s.Run("wait 0.1");
		return tool;
	}

	static void Near(Vector2 expected, Vector2 actual)
	{
		// The two points must be less than 0.01 apart. The message shows both values when they are
		// not.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	static Vector2 At(BaseTool tool, float dx = 0, float dy = 0)
	{
		// This is read at call time, so it follows the tool while it moves. The offsets are in
		// screen units.
		return InputDriver.ScreenPoint(tool.gameObject) + new Vector2(dx, dy);
	}

	[Fact]
	public void ToolLiftsOnlyOnAnUpwardDragAndFliesBackOnRelease()
	{
		using (Session s = Home(1))
		{
			BaseTool tool = Tool<BaseTool>(s);
			Vector2 home = At(tool), dropped = Vector2.zero;
			int started = 0, over = 0;
			tool.OnToolStart.AddListener(() => started++);
			tool.OnToolEnd.AddListener(() => dropped = At(tool));
			tool.Drag.OnTweenOverAction += d => over++;

			// The drag goes 200 right, then down, and never upward, so the tool does not start and
			// stays at home.
			InputDriver.Drag(new[] { home, At(tool, 200), At(tool, 200, -60) });
			Assert.Equal(0, started);
			Near(home, At(tool));

			// This drag moves up 200 first, so the tool starts. Drag returns the object it picked
			// up, and OnToolEnd sees the tool at the last point, home plus (100, 300).
			Assert.Same(tool.gameObject, InputDriver.Drag(new[] { home, At(tool, 0, 200), At(tool, 100, 300) }));
			Assert.Equal(1, started);
			Near(home + new Vector2(100, 300), dropped);
			// While the tool flies back, a raycast at its position finds nothing. It becomes
			// hittable at home again once OnTweenOverAction fires, after 0.4 seconds.
			Assert.Null(InputDriver.Raycast(At(tool)));
			Assert.Equal(0, over);
			s.Run("wait 0.4");
			Assert.Equal(1, over);
			Near(new Vector2(0, -300), ((RectTransform)tool.transform).anchoredPosition);
			Assert.Same(tool.gameObject, InputDriver.Raycast(home));
		}
	}

	[Fact]
	public void RestrictedToolStaysInsideItsArea()
	{
		using (Session s = Home(1))
		{
			BaseTool tool = Tool<BaseTool>(s);
			tool._isRestrict = true;
			// In world units the area spans x from -1 to 1 and y from -4 to -1.
			tool._dragArea = new Rect(-1, -4, 2, 3);
			Vector3 dropped = Vector3.zero;
			tool.OnToolEnd.AddListener(() => dropped = tool.transform.position);
			// The drag ends far right of and below the area, so the drop point is clamped to the
			// corner (xMax, yMin) = (1, -4).
			InputDriver.Drag(new[] { At(tool), At(tool, 0, 80), At(tool, 300, 80), At(tool, 300, -150) });
			Near(new Vector2(1, -4), dropped);
		}
	}

	[Fact]
	public void RubbingFillsToItsDurationBeforeDoneAndLeavingEarlyDoesNotFinish()
	{
		using (Session s = Home(1))
		{
			CollisionTriggerTool tool = Tool<CollisionTriggerTool>(s);
			// The tool's 60 by 60 collider must overlap the area's collider at world (0, 2) for
			// the handler to count time inside.
			tool.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
			GameObject area = Build.Go("Area", null, typeof(BoxCollider2D));
			area.transform.position = new Vector3(0, 2, 0);
			CollisionTriggerHandler handler = tool._handler = area.AddComponent<CollisionTriggerHandler>();
			handler._arrayTargetCollider = new Collider2D[] { area.GetComponent<BoxCollider2D>() };
			handler._inAreaDuration = 1f;
			ParticleSystem bubble = Build.Add<ParticleSystem>("Bubble", area.transform);
			bubble.duration = 10;
			handler._particleBubble = bubble.gameObject;
			int entered = 0;
			handler.OnAreaTriggerCallback.AddListener(() => entered++);
			Vector2 start = At(tool), inside = InputDriver.ScreenPoint(area);
			List<Vector2> path = new List<Vector2> { start, start + new Vector2(0, 80) };

			// The first drag enters the area once, holds at the same point, then leaves. Time
			// inside stays under the 1-second _inAreaDuration, so entering is reported but the
			// bubble does not play.
			InputDriver.Drag(path.Concat(Enumerable.Repeat(inside, 12)).Concat(new[] { inside + new Vector2(0, 200) }).ToList(), 1f);
			Assert.Equal(1, entered);
			Assert.False(bubble.isPlaying);
			s.Run("wait 0.5");
			// The half-second waits let the tool fly back between drags. A 0.6 second drag that
			// ends inside counts a second entry but still does not reach the duration.
			InputDriver.Drag(path.Concat(new[] { inside }).ToList(), 0.6f);
			Assert.Equal(2, entered);
			Assert.False(bubble.isPlaying);
			s.Run("wait 0.5");
			// A 1.2 second drag ending inside lasts past the duration, and the bubble plays.
			InputDriver.Drag(path.Concat(new[] { inside }).ToList(), 1.2f);
			Assert.True(bubble.isPlaying);
		}
	}
}
