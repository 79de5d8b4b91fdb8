/*
 * Checks level loading and generation. It covers the boot screens and how generatedPatterns is
 * built for manual and random levels. It also checks that variant choices repeat for the same
 * level, that patterns outside the camera are switched off, level navigation, and what survives
 * restarts and new processes. Facts call Start with a level number and read Logic, Var,
 * PlayerPrefs and scene objects, calling Run with a time span after restarts and level loads
 * before asserting.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class LevelTests
{
	[Fact]
	public void LoadsToTheMainMenuWithCharacterSelectionOnTop()
	{
		Start(1, heroChosen: false);
		Assert.True(Open("MainMenu") && Open("CharacterSelection"));
		// A full loading bar and an ambient volume of 1 show that loading finished. levelLength
		// must lie beyond the player's start position.
		Assert.Equal(1, The.gameUI.loadingBar.fillAmount);
		Assert.Equal(1, The.world.ambientSource.volume);
		Assert.NotEmpty(Logic.generatedPatterns);
		Assert.True(Var.levelLength > The.player.startXPos);
		// After a restart there must be exactly one Patterns object, and the Patterns scene must
		// not remain loaded.
		Logic.RestartGame();
		Run(4);
		Assert.Single(Engine.objects, g => g.name == "Patterns");
		Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Patterns").isLoaded);
	}

	[Fact]
	public void RandomLevelAlternatesRunPiecesAndPuzzlesUpToItsLength()
	{
		Start(2);
		var g = Logic.generatedPatterns;
		// A random level opens with Run and then alternates puzzle, run piece, puzzle. The two
		// puzzles are Gap and Spikes in either order, which is why the names are sorted before
		// comparing.
		Assert.Equal("Run", g[0].name);
		Assert.Equal(new[] { Pattern.Type.Puzzle, Pattern.Type.RunPiece, Pattern.Type.Puzzle }, g.Skip(1).Take(3).Select(p => p.type));
		Assert.Equal(new[] { "Gap", "Spikes" }, new[] { g[1].name, g[3].name }.OrderBy(n => n));
		Assert.Equal("End", g.Last().name);
		// The last pattern before End must reach at least GetLevelLength(2) on x.
		Assert.True(g[g.Count - 2].endPoint.position.x >= Logic.GetLevelLength(2));
		// Each pattern starts exactly at the previous pattern's endPoint x, so the pieces chain
		// without gaps or overlaps.
		for (int i = 1; i < g.Count; i++)
			Assert.Equal(g[i - 1].endPoint.position.x, g[i].transform.position.x);
		// levelLength is End's x plus 5; for example, End at 100 gives 105.
		Assert.Equal(g.Last().transform.position.x + 5, Var.levelLength);
	}

	[Fact]
	public void ManualLevelUsesItsStartPatternsInOrder()
	{
		Start(1);
		Assert.Equal(new[] { "Run", "Tutorial", "Spikes", "End" }, Logic.generatedPatterns.Select(p => p.name));
	}

	[Fact]
	public void LeftoverPatternsOfTheLastLevelComeFirst()
	{
		// For each leftover saved in remainingFillBag, that pattern must come right after Run.
		// This shows the previous level's bag is drawn before new patterns.
		foreach (string leftover in new[] { "Gap", "Spikes" })
		{
			Start(2, saved: () => PlayerPrefs.SetString("remainingFillBag", leftover));
			Assert.Equal(leftover, Logic.generatedPatterns[1].name);
		}
	}

	[Fact]
	public void SameLevelGeneratesTheSameVariants()
	{
		Start(2);
		// Each spawner is summarised as its chosen index plus the prefab name, with empty entries
		// giving just the index. Equal strings before and after a restart show the same level
		// picks the same variants.
		string Variants() => string.Join(",", The.world.GetComponentsInChildren<SpawnRandomObjects>(true).Select(s => s.prefabIndex + (s.prefabList[s.prefabIndex] ? s.prefabList[s.prefabIndex].name : "")));
		string first = Variants();
		Logic.RestartGame();
		Run(4);
		Assert.Equal(first, Variants());
		SpawnRandomObjects spawner = The.world.GetComponentInChildren<SpawnRandomObjects>(true);
		// Within one spawner, only the chosen prefab is active, and null entries are skipped.
		Assert.All(spawner.prefabList.Where(o => o), o => Assert.Equal(o == spawner.prefabList[spawner.prefabIndex], o.activeSelf));
	}

	[Fact]
	public void PatternsOutOfTheCameraViewAreSwitchedOff()
	{
		Start(2);
		var g = Logic.generatedPatterns;
		// At the start the first pattern is active and End is off. After snapping to levelLength
		// the reverse holds and levelProgress reads 1.
		Assert.True(g[0].gameObject.activeSelf);
		Assert.False(g.Last().gameObject.activeSelf);
		The.player.SnapToPosition(new Vector3(Var.levelLength, 0, 0));
		Run(0.1f);
		Assert.False(g[0].gameObject.activeSelf);
		Assert.True(g.Last().gameObject.activeSelf);
		Assert.Equal(1, Logic.levelProgress);
		// Once the camera is switched to XLock, End stays active even after the hero moves back to
		// zero.
		The.gameCamera.SwitchType(GameCamera.Type.XLock, false);
		The.player.SnapToPosition(Vector3.zero);
		Run(0.1f);
		Assert.True(g.Last().gameObject.activeSelf);
	}

	[Fact]
	public void HeroDrawsTheWeaponInPatternsWithEnemies()
	{
		Start(3);
		Pattern guard = Logic.generatedPatterns.First(p => p.name == "Guard");
		// One unit into the Guard pattern the weapon sits in the right hand. Back at x 1 it
		// returns to the holster.
		The.player.SnapToPosition(guard.transform.position + Vector3.right);
		Run(0.1f);
		Assert.Equal(The.player.bones.handR, The.player.weapon.transform.parent);
		The.player.SnapToPosition(new Vector3(1, 0, 0));
		Run(0.1f);
		Assert.Equal(The.player.holster, The.player.weapon.transform.parent);
	}

	[Fact]
	public void MovingBetweenLevelsLoadsThatLevelNeverBelowOne()
	{
		Start(1);
		// Going back from level 1 stays on 1. levels[2] loads level 3, so the array is zero-based
		// while currentLevel counts from one.
		Logic.GotoPreviousLevel();
		Run(2);
		Assert.Equal(1, Var.currentLevel);
		Logic.GotoSpecificLevel(Logic.levels[2]);
		Run(4);
		Assert.Equal(3, Var.currentLevel);
		Assert.Equal(Level.ProgressionType.Random, Logic.currentLevel.progressionType);
		Logic.GotoPreviousLevel();
		Run(4);
		Assert.Equal(2, Var.currentLevel);
		// A bare level number also works, and level 5 takes its environment from
		// randomEnvironments.
		Logic.GotoSpecificLevel(5);
		Run(4);
		Assert.Equal(5, Var.currentLevel);
		Assert.Contains(The.world.environment, Logic.randomEnvironments);
	}

	[Fact]
	public void SavedGameSurvivesARestartAndANewStart()
	{
		Start(2, heroChosen: false);
		// The score holds fractions, and deathsInLevel survives RestartGame.
		Var.score = 12.5;
		Var.revivePotionCount = 2;
		Logic.UnlockSkinElement(SkinElement.Type.Weapon, "Axe");
		Var.deathsInLevel = 4;
		Logic.RestartGame();
		Run(4);
		Assert.Equal(4, Var.deathsInLevel);
		Var.heroChosen = true;
		// heroChosen is set and saved explicitly before the new process, so the reloaded game
		// skips character selection.
		Var.Save();
		NewProcess();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run(4);
		Assert.Equal((2, 12.5, 2, 4), (Var.currentLevel, Var.score, Var.revivePotionCount, Var.deathsInLevel));
		Assert.Equal(new[] { "Axe" }, Var.unlockedWeapons);
		Assert.False(Var.firstRunEver);
		Assert.Equal("1.0", Var.versionNumber);
		Assert.False(Open("CharacterSelection"));
	}

	[Fact]
	public void TutorialPatternsComeBackAfterAWeekAway()
	{
		// lastSessionTime is stored as a file-time string. On level 2, eight days away requires
		// the tutorial and six days do not. On level 1 the tutorial is never needed, even after
		// eight days.
		Start(2, saved: () => PlayerPrefs.SetString("lastSessionTime", DateTime.Now.AddDays(-8).ToFileTime().ToString()));
		Assert.True(Var.needsTutorial);
		Assert.Equal("Tutorial", Logic.generatedPatterns[1].name);
		PlayerPrefs.SetString("lastSessionTime", DateTime.Now.AddDays(-6).ToFileTime().ToString());
		Assert.False(Logic.CheckIfTutorialNeeded());
		Var.currentLevel = 1;
		PlayerPrefs.SetString("lastSessionTime", DateTime.Now.AddDays(-8).ToFileTime().ToString());
		Assert.False(Logic.CheckIfTutorialNeeded());
		// After the check, lastSessionTime holds a time within the last minute, so
		// CheckIfTutorialNeeded also records the current session.
		Assert.True(long.Parse(PlayerPrefs.GetString("lastSessionTime")) > DateTime.Now.AddMinutes(-1).ToFileTime());
	}
}
