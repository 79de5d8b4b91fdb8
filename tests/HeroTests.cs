/*
 * Exercises hero selection and skin unlocking. Each fact boots the game through the statically
 * imported Game helpers, drives it with Tap calls, and then inspects Var, PlayerPrefs, the player
 * pawn and the captured log. The optional saved callback of Start writes PlayerPrefs, and the
 * assertions then check what the loaded game made of those stored strings.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class HeroTests
{
	[Fact]
	public void ChosenHeroIsSavedUnlockedAndWornByThePlayer()
	{
		Start(1, heroChosen: false);
		CharacterSelectionScreen screen = The.gameUI.charSelectScreen;
		// Before any tap, the first slot plays the idle blink animation.
		Assert.Equal("IdleBlink", screen.slots[0].anim.playing);
		// Tapping slot 2 has several effects. The accept button becomes usable, and only the
		// second slot is marked Selected. Only its pawn grips its weapon in the right hand, and
		// that pawn turns to about 150 degrees around Y.
		Tap("slot", "2");
		Assert.True(screen.acceptButton.interactable && screen.acceptButton.animator.GetBool("Enabled"));
		Assert.Equal(new[] { false, true, false }, screen.slots.Select(s => s.anim.GetBool("Selected")));
		Assert.Equal(new[] { false, true, false }, screen.slots.Select(s => s.pawn.weapon.transform.parent == s.pawn.bones.handR));
		// The absolute dot product near 1 compares the two rotations. It ignores sign, so q and -q
		// both pass as the same rotation.
		Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.Euler(0, 150, 0), screen.slots[1].pawn.transform.localRotation)) > 0.999f);
		Tap("accept");
		Assert.True(Var.heroChosen && Open("MainMenu") && !Open("CharacterSelection"));
		// The lists are concatenated in head, torso, legs order, so each list must hold exactly
		// its one Knight piece. Any extra unlocked piece shifts the sequence and fails the check.
		Assert.Equal(new[] { "Knight Head", "Knight Torso", "Knight Legs" }, Var.unlockedHeadSkins.Concat(Var.unlockedTorsoSkins).Concat(Var.unlockedLegSkins));
		Assert.Equal(new[] { "Knight Head", "Knight Torso", "Knight Legs" }, new[] { The.player.headSkin.name, The.player.torsoSkin.name, The.player.legSkin.name });
		// Equal bone arrays mean the worn torso skin is skinned to the player's base torso
		// skeleton.
		Assert.Equal(The.player.baseTorsoRenderer.bones, The.player.torsoSkin.skinnedRenderers[0].bones);
		Assert.Contains("character_selected [name, Knight]", log.ToString());
	}

	[Fact]
	public void PlayerWearsTheLastUnlockedSkinsAndWeaponAtLoad()
	{
		Start(1, saved: () =>
		{
			// Only the last name in each comma list is worn, so Rogue Head wins over Prince Head.
			// Legs have no saved key and stay Prince Legs.
			PlayerPrefs.SetString("unlockedHeadSkins", "Prince Head,Rogue Head");
			PlayerPrefs.SetString("unlockedTorsoSkins", "Rogue Torso");
			PlayerPrefs.SetString("unlockedWeapons", "Axe");
		});
		Assert.Equal(new[] { "Rogue Head", "Rogue Torso", "Prince Legs", "Axe" }, new Object[] { The.player.headSkin, The.player.torsoSkin, The.player.legSkin, The.player.weapon }.Select(o => o.name));
	}

	[Fact]
	public void UpdateFromAnOlderSaveCountsForTheWholeLaunchANewInstallNever()
	{
		// On level 2, saving firstRunEver as 0 has three effects: the hero counts as chosen, only
		// Prince Head is unlocked, and versionNumber is written as 1.0.
		Start(2, heroChosen: false, saved: () => PlayerPrefs.SetInt("firstRunEver", 0));
		Assert.True(Var.heroChosen && The.enemy && !Open("CharacterSelection"));
		Assert.Equal(new[] { "Prince Head" }, Var.unlockedHeadSkins);
		Assert.Equal("1.0", PlayerPrefs.GetString("versionNumber"));
		// After a new process reloads Main, and again after a further Start, no enemy exists.
		NewProcess();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
		Run(4);
		Assert.False(The.enemy);
		Start(2);
		Assert.False(The.enemy);
	}

	[Fact]
	public void AcceptDoesNothingBeforeAChoice()
	{
		// Accept without a prior slot tap leaves the selection screen open and heroChosen false.
		Start(1, heroChosen: false);
		Tap("accept");
		Assert.True(Open("CharacterSelection"));
		Assert.False(Var.heroChosen);
	}

	[Fact]
	public void UnlocksScoreAndLookups()
	{
		Start(1);
		Logic.UnlockSkinElement(SkinElement.Type.Legs, "Rogue Legs");
		// Unlocking the same name twice stores it once, both in the list and in the saved string.
		Logic.UnlockSkinElement(SkinElement.Type.Legs, "Rogue Legs");
		Assert.Equal(new[] { "Rogue Legs" }, Var.unlockedLegSkins);
		Assert.Equal("Rogue Legs", PlayerPrefs.GetString("unlockedLegSkins"));
		Logic.AddScore(10);
		Logic.TakeScore(4);
		Assert.Equal(6, Var.score);
		// Taking 50 from 6 clamps at 0 instead of going negative, and the score label shows the
		// clamped value.
		Logic.TakeScore(50);
		Assert.Equal(0, Var.score);
		Assert.Equal("0", The.gameUI.scoreText.text);
		Assert.Equal("Axe", The.resources.GetWeaponByName("Axe").name);
		Assert.Equal("Prince Head", The.resources.GetSkinElementByName("Prince Head").name);
		// Unknown names make both lookups return null.
		Assert.Null(The.resources.GetSkinElementByName("Nobody"));
		Assert.Null(The.resources.GetWeaponByName("Spoon"));
	}
}
