/*
 * Drives level 6 through the player's input, checking the dance, its miss and voice rules, the
 * game-over popup and the map tip popup. Enter starts a Session and loads the level through a
 * Loading prefab, as the map does. Fresh polls the prompt container for visible prompts that are
 * not in the shared _tapped list, and Tap adds a prompt to that list before tapping it. TapNext
 * chains the two and returns only the lines printed during its own run, so each test must start
 * with Enter, which clears the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 6, the dance, and the levels' map tip popup.</summary>
public class Level6Tests
{
	/// <summary>
	/// Records every prompt tapped in the current test so that Fresh never offers it again; it is
	/// static and shared, which is sound only because test parallelization is turned off.
	/// </summary>
	static readonly List<Image> _tapped = new List<Image>();

	/// <summary>Enters level 6 as the map does, with that dancer.</summary>
	static Session Enter(GameManager.RoleType role, int seed = 1)
	{
		Session s = new Session(seed);
		_tapped.Clear();
		GameManager.Instance.Role = role;
		s.Run("wait 1");
		// Starts the loading screen with its target scene set, the same way the map enters a
		// level; the four-second wait that follows lets the scene finish loading.
		Object.Instantiate(Resources.Load<Loading>("LoadingCustom"))._nextSceneName = "SceneLevel6";
		s.Run("wait 4");
		return s;
	}

	static Transform Prompts { get { return GameObject.Find("Level6Canvas/Dance/TapBtns").transform; } }

	/// <summary>Waits (up to 60 s) for n prompts not tapped yet, oldest first, each with its image in.</summary>
	static Image[] Fresh(Session s, int n)
	{
		// Stays empty if no prompt shows in time, so a caller's [0] then fails with an index
		// error.
		Image[] fresh = new Image[0];
		// Gives up after 1800 waits of 0.03 s each.
		for (int f = 0; fresh.Length < n && f < 1800; f++)
		{
			s.Run("wait 0.03");
			// A prompt counts only once its Image is enabled and has a sprite, which skips slots
			// that are still being filled.
			fresh = Prompts.GetComponentsInChildren<Image>().Where(i => i.enabled && i.sprite != null && !_tapped.Contains(i)).ToArray();
		}
		return fresh;
	}

	static void Tap(Image prompt)
	{
		_tapped.Add(prompt);
		// Checks that the tap's raycast hit the prompt itself and not something lying over it.
		Assert.Equal(prompt.gameObject, InputDriver.Tap(InputDriver.ScreenPoint(prompt.gameObject)));
	}

	/// <summary>Taps the next n prompts as each shows; returns what was printed, until 0.6 s after the last.</summary>
	static string TapNext(Session s, int n)
	{
		// Remembers where the print log stood, so only this call's output is returned.
		int from = s.Printed.Count;
		for (int i = 0; i < n; i++)
		{
			Tap(Fresh(s, 1)[0]);
		}
		s.Run("wait 0.6");
		return string.Join("\n", s.Printed.Skip(from));
	}

	static int Count(string said, string pattern) { return Regex.Matches(said, pattern).Count; }

	[Fact]
	public void HiphopsThirtyTapsFillTheBarAndTheGameOverPopupLeadsToTheMapOrTheOtherDancer()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop))
		{
			// Skip(1) drops TargetPos's own RectTransform, because GetComponentsInChildren
			// includes the parent; six positions remain.
			Vector2[] targets = GameObject.Find("Level6Canvas/Dance/TargetPos").GetComponentsInChildren<RectTransform>().Skip(1).Select(t => t.anchoredPosition).ToArray();
			Assert.Equal(6, targets.Length);
			TapNext(s, 29);
			Assert.All(_tapped, i => Assert.Contains(i.rectTransform.anchoredPosition, targets));

			Tap(Fresh(s, 2)[0]);
			// Polls for up to 90 × 0.03 s = 2.7 s for the game-over popup.
			for (int f = 0; f < 90 && !s.Printed.Contains("popup: GameOverCanvas"); f++)
			{
				s.Run("wait 0.03");
			}
			Assert.Equal(1f, s.Find<Image>("Level6Canvas/PBar/Fill").fillAmount);
			Assert.True(Prompts.childCount > 0);
			Assert.All(Enumerable.Range(0, Prompts.childCount), i => Assert.False(Prompts.GetChild(i).gameObject.activeSelf));
			Assert.Contains("sound: Level6/Sound/done", s.Printed);
			Assert.Equal(6, GameManager.Instance.RolePassedLevelIndex);
			Assert.True(GameManager.Instance._showRateUsOnMap);
			s.Run("wait 1");
			Assert.Equal("map", s.Find<Image>("GameOverCanvas(Clone)/Popup/BtnMap").sprite.name);

			string said = s.Run("tap GameOverCanvas(Clone)/Popup/BtnMap\nwait 4");
			Assert.Contains("scene: SceneMap", said);
			Assert.Contains("popup: RateUs", said);

			// After the map is reached, a second popup is created directly so that its BtnChange
			// can be tried; the change swaps Hiphop for Ballet.
			Object.Instantiate(Resources.Load<GameOverController>("GameOverCanvas"));
			said = s.Run("wait 1\ntap GameOverCanvas(Clone)/Popup/BtnChange\nwait 4");
			Assert.Equal(GameManager.RoleType.Ballet, GameManager.Instance.Role);
			Assert.Contains("scene: SceneMap", said);
		}
	}

	[Fact]
	public void APromptNotTappedIn2Point2SecondsIsAMissAndTheDancerFalls()
	{
		using (Session s = Enter(GameManager.RoleType.Ballet))
		{
			Fresh(s, 1);
			// The first prompt has just appeared: after 2 s there is no miss yet, and by 2.3 s the
			// miss sound has played, which brackets the 2.2 s window.
			Assert.DoesNotContain("TapVO/Miss", s.Run("wait 2"));
			Assert.Contains("sound: Level6/TapVO/Miss", s.Run("wait 0.3"));
			Assert.NotNull(GameObject.Find("Level6Canvas/Dance/Tip/Miss(Clone)"));
			Assert.Contains("log: animName:fall", s.Run("wait 1.1"));
			Assert.Equal(0f, s.Find<Image>("Level6Canvas/PBar/Fill").fillAmount);
		}
	}

	[Fact]
	public void TheTapVoiceSoundsOnThe5th9thAnd13thSuccessOnly()
	{
		// Resets the static success counter through reflection, because it outlives earlier tests
		// in the same process.
		typeof(DanceTapBtn).GetField("_successSoundCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		using (Session s = Enter(GameManager.RoleType.Hiphop))
		{
			// The batch sizes add up to 4, 5, 8, 9, 12 and 13 successes, so only the batches that
			// end on the 5th, 9th and 13th success should hold one voice line each.
			int[] voices = new[] { 4, 1, 3, 1, 3, 1 }.Select(n => Count(TapNext(s, n), "sound: Level6/TapVO/(Good|Cool|Perfect)")).ToArray();
			Assert.Equal(new[] { 0, 1, 0, 1, 0, 1 }, voices);
		}
	}

	[Fact]
	public void PosesAndPromptsAreDrawnEachOnceARoundAndNeverTwiceAcrossARoundsEdge()
	{
		using (Session s = Enter(GameManager.RoleType.Hiphop, 3))
		{
			List<Sprite> images = new List<Sprite>();
			List<Vector2> places = new List<Vector2>();
			string said = string.Join("\n", Enumerable.Range(0, 26).Select(i =>
			{
				string t = TapNext(s, 1);
				images.Add(_tapped[i].sprite);
				places.Add(_tapped[i].rectTransform.anchoredPosition);
				return t;
			}));
			// Collects the pose digit from each hiphop animation log; the test needs at least 17
			// poses so that two full rounds of 8 can be checked.
			List<string> poses = Regex.Matches(said, @"animName:hiphop_(\d)\b").Select(m => m.Groups[1].Value).ToList();
			Assert.True(poses.Count >= 17, "poses " + poses.Count);
			Rounds(poses, 8);
			Rounds(images, 11);
			Rounds(places, 6);
		}
	}

	/// <summary>Each full round of `size` draws holds distinct items, and no draw repeats the one before.</summary>
	static void Rounds<T>(List<T> draws, int size)
	{
		// With 26 draws, images give 2 full rounds of 11, places 4 rounds of 6 and poses at least
		// 2 rounds of 8; the partial tail is checked only for back-to-back repeats.
		for (int r = 0; r + size <= draws.Count; r += size)
		{
			Assert.Equal(size, draws.Skip(r).Take(size).Distinct().Count());
		}
		for (int i = 1; i < draws.Count; i++)
		{
			Assert.NotEqual(draws[i - 1], draws[i]);
		}
	}

	[Fact]
	public void ATapRegisteredAfterTheThirtiethSuccessIsIgnored()
	{
		using (Session s = Enter(GameManager.RoleType.Ballet, 2))
		{
			TapNext(s, 29);
			Image[] two = Fresh(s, 2);
			Tap(two[0]);
			// The 1.2 s wait stays inside the 2.2 s miss window, so the second prompt can still be
			// tapped after the 30th success.
			s.Run("wait 1.2");
			Tap(two[1]);
			string said = s.Run("wait 0.8");
			// Exactly one feedback tip exists, which shows that the late tap produced no second
			// Good, Cool or Perfect.
			Assert.Single(GameObject.Find("Level6Canvas/Dance/Tip").GetComponentsInChildren<RectTransform>(), t => Regex.IsMatch(t.name, "^(Good|Cool|Perfect)"));
			said += s.Run("wait 2.5");
			Assert.Equal(1, Count(said, "popup: GameOverCanvas"));
			Assert.Equal(1, Count(said, "sound: Level6/Sound/done"));
			Assert.Equal(1f, s.Find<Image>("Level6Canvas/PBar/Fill").fillAmount);
		}
	}

	[Fact]
	public void ALevelsMapButtonOpensTheTipPopupWhoseNoClosesItAndYesGoesToTheMap()
	{
		using (Session s = Enter(GameManager.RoleType.Ballet))
		{
			// Lets the level settle before BtnMap is tapped.
			s.Run("wait 5");
			Assert.Contains("popup: TipToMap", s.Run("tap Level6Canvas/BtnMap\nwait 1"));
			s.Run("tap TipToMap(Clone)/Popup/BtnNo\nwait 1");
			Assert.Null(GameObject.Find("TipToMap(Clone)"));
			Assert.Contains("scene: SceneMap", s.Run("tap Level6Canvas/BtnMap\nwait 1\ntap TipToMap(Clone)/Popup/BtnYes\nwait 3"));
		}
	}
}
