/*
 * Drives gameplay with taps and timed runs. It covers the intro where the spawned enemy leaves,
 * and each death outcome: instant revive, potion revive, level skip or game over. It also covers
 * winning at the door, eased time scale, ragdolls and gore, attack reach, jumping, and control
 * button visuals. Facts assert on Logic.mode, the hero's x through HeroX, open screens and the
 * captured log.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class RunTests
{
	[Fact]
	public void PlayLetsTheSpawnedEnemyRunOffScreenFirst()
	{
		Start(3);
		Enemy enemy = The.enemy;
		// The level 3 enemy exists but cannot interact before play. After 0.3 s a cutscene runs
		// and the enemy is past x 14. Two seconds later the enemy is destroyed and gameplay
		// starts.
		Assert.True(enemy && !enemy.canInteract);
		Scenes.Tap("play");
		Run(0.3f);
		Assert.True(Logic.cutscene && enemy.transform.position.x > 14);
		Run(2);
		Assert.False(enemy);
		Assert.Equal(GameMode.Gameplay, Logic.mode);
		Assert.True(The.gameUI.controls.gameObject.activeSelf && !Open("MainMenu"));
		Assert.Contains("LevelStart 3", log.ToString());
	}

	[Fact]
	public void TutorialLevelRevivesAtOnce()
	{
		Start(1);
		// On level 1, a death near x 15 revives the hero at once at x 3 with canRevive false. The
		// death is still counted.
		DieNear(15);
		Assert.True(The.player.alive);
		Assert.False(Var.canRevive);
		Assert.Equal((GameMode.Gameplay, 3f), (Logic.mode, HeroX));
		Assert.Equal(1, Var.deathsInLevel);
	}

	[Fact]
	public void PotionReviveReturnsToTheLastRunPieceWithTrapsReset()
	{
		Start(2);
		Var.revivePotionCount = 1;
		// With one potion on level 2, dying near x 36 opens the Revive screen. Exactly one spike
		// platform has triggered at that point.
		DieNear(36);
		Assert.True(Open("Revive") && !Open("GameOver"));
		Assert.Equal(ReviveScreen.Type.Revive, The.gameUI.secondChanceScreen.type);
		SpikePlatform spikes = The.world.GetComponentsInChildren<SpikePlatform>().Single(s => s.triggered);
		// generatedPatterns[2] is the revive point. Spending the potion places the hero 3 units
		// past its start, resets the spikes and the camera, and leaves no potions. A second trap
		// then opens GameOver.
		Pattern runPiece = Logic.generatedPatterns[2];
		Tap("potion");
		Assert.Equal(0, Var.revivePotionCount);
		Assert.True(The.player.alive && !spikes.triggered && !Open("Revive"));
		Assert.Equal((GameMode.Gameplay, runPiece.transform.position.x + 3), (Logic.mode, HeroX));
		Assert.Equal(GameCamera.Type.Normal, The.gameCamera.type);
		Tap("trap");
		Assert.True(Open("GameOver"));
	}

	[Fact]
	public void EnoughDeathsWithAnAdOfferTheSkip()
	{
		// With one death already saved, the next death only opens GameOver. The death after that
		// offers SkipLevel, and using it moves to level 4 with the death count reset to 0.
		Start(3, saved: () => PlayerPrefs.SetInt("deathsInLevel", 1));
		DieNear(15);
		Assert.True(Open("GameOver") && !Open("Revive"));
		Tap("restart");
		DieNear(15);
		Assert.True(Open("Revive"));
		Assert.Equal(ReviveScreen.Type.SkipLevel, The.gameUI.secondChanceScreen.type);
		The.gameUI.secondChanceScreen.Use();
		Run(2);
		Assert.Equal((4, 0), (Var.currentLevel, Var.deathsInLevel));
	}

	[Fact]
	public void WithoutASecondChanceTheGameOverScreenOpens()
	{
		Start(2);
		// Offline, no second chance is offered. The game-over path still marks interstitialTried,
		// and restart returns to the main menu.
		Tap("offline");
		DieNear(36);
		Assert.True(Open("GameOver") && !Open("Revive"));
		Assert.True(Var.interstitialTried);
		Tap("restart");
		Assert.Equal(GameMode.MainMenu, Logic.mode);
		Assert.Contains("square removed", log.ToString());
	}

	[Fact]
	public void ReachingTheDoorWinsAndLoadsTheNextLevel()
	{
		Start(1);
		Tap("play");
		Tap("finish");
		// Exactly one GameSound under the root is playing winJingle.
		Assert.Single(Object.FindObjectOfType<GameSound>().transform.root.GetComponentsInChildren<GameSound>(), s => s.source.clip.name == "winJingle");
		Run(3);
		// Winning level 1 saves level 2 and stores the remaining fill bag as Spikes then Gap. It
		// opens RateUs and counts no interstitial.
		Assert.Equal(2, Var.currentLevel);
		Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
		Assert.Equal("Spikes,Gap", PlayerPrefs.GetString("remainingFillBag"));
		Assert.True(Open("RateUs"));
		Assert.Equal(0, Var.interstitialCount);
	}

	[Fact]
	public void TimeScaleEasesToTheTargetAndANewCallReplacesTheOld()
	{
		Start(1);
		// Easing to 0.2 over 1 s gives a value between 0.5 and 0.7 at the halfway point, and 0.2
		// once the full second has passed.
		Logic.ChangeTimeScale(0.2f, 1);
		Run(0.5f);
		Assert.InRange(Time.timeScale, 0.5f, 0.7f);
		Run(0.6f);
		Assert.Equal(0.2f, Time.timeScale, 3);
		// The second call replaces the first: easing to 1 over 0.5 s ends at 1 instead of heading
		// toward 0.
		Logic.ChangeTimeScale(0, 1);
		Logic.ChangeTimeScale(1, 0.5f);
		Run(0.6f);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void DeadPawnBecomesARagdollWearingItsSkins()
	{
		Start(1);
		Tap("play");
		Tap("walk", "8");
		// The pelvis is moved before death so the check shows the ragdoll copies the live pose
		// rather than a default one.
		The.player.bones.pelvis.localPosition = new Vector3(0, 1, 0);
		Scenes.Tap("trap");
		Ragdoll ragdoll = The.player.ragdoll;
		// The ragdoll wears clones of all three Prince skin parts, compared after stripping the
		// clone suffix. Its head skin uses the ragdoll's base head bones.
		Assert.Equal(new[] { "Prince Legs", "Prince Torso", "Prince Head" }.OrderBy(n => n), ragdoll.GetComponentsInChildren<BodySkin>().Select(s => s.name.Replace("(Clone)", "")).OrderBy(n => n));
		Assert.Equal(ragdoll.baseHeadRenderer.bones, ragdoll.GetComponentsInChildren<BodySkin>().First(s => s.type == SkinElement.Type.Head).skinnedRenderers[0].bones);
		Assert.Equal(The.player.bones.pelvis.position, ragdoll.bones.pelvis.position);
		Assert.False(The.player.model.activeSelf);
		Assert.True(Object.FindObjectOfType<GoreEffect>());
		// A pelvis pushed to z -3 is back at z -1 after 0.1 s.
		ragdoll.bones.pelvis.position = new Vector3(0, 0, -3);
		Run(0.1f);
		Assert.Equal(-1, ragdoll.bones.pelvis.position.z, 3);
	}

	[Fact]
	public void GoreTakesTheGoreColour()
	{
		Start(1);
		GoreEffect gore = Object.Instantiate(The.prefabs.simpleBloodSpurt);
		// A freshly spawned gore effect takes Var.goreColor as its particle start colour.
		Assert.Equal(Var.goreColor, gore.GetComponentInChildren<ParticleSystem>().startColor);
	}

	[Fact]
	public void AttackKillsASkeletonInReachInFrontAndATouchingSkeletonKillsTheHero()
	{
		Start(3);
		// Touching the enemy before play does not kill the hero.
		Tap("enemy");
		Assert.True(The.player.alive);
		Tap("play");
		Run(2);
		Enemy skeleton = Logic.enemies.Single(e => e.canInteract);
		float x = skeleton.transform.position.x;
		// The skeleton survives attacks from x-3 and x+1.5 and dies on the attack from x+1. Its
		// ragdoll bodies are then flung with at least the asserted velocities, and their angular
		// velocity is capped at 20.
		foreach (float from in new[] { x - 3, x + 1.5f, x + 1 })
		{
			Assert.True(skeleton.alive);
			Tap("walk", from.ToString());
			Tap("press", "attack");
			Tap("release", "attack");
		}
		Assert.All(skeleton.ragdoll.rigidBodies, b => Assert.True(b.velocity.x >= 8 && b.velocity.y >= 5 && b.angularVelocity.magnitude >= 7 && b.maxAngularVelocity == 20));
		skeleton.Restart();
		// A restarted skeleton kills the touching hero with DeathType Fight. The Revive screen
		// appears only after a 0.3 s delay.
		Tap("enemy");
		Assert.Equal(Pawn.DeathType.Fight, The.player.deathType);
		Assert.False(Open("Revive"));
		Run(0.3f);
		Assert.True(Open("Revive"));
	}

	[Fact]
	public void JumpRisesOncePerPressFromTheGroundAndFallsBack()
	{
		Start(1);
		Tap("play");
		// The jump is held for 0.2 s, released, and pressed again 0.05 s later. After 0.15 s the
		// hero is between 1 and 1.7 high. After another second it is back at y 0 even though jump
		// is still held.
		Scenes.Tap("press", "jump");
		Run(0.2f);
		Scenes.Tap("release", "jump");
		Run(0.05f);
		Scenes.Tap("press", "jump");
		Run(0.15f);
		Assert.InRange(The.player.transform.position.y, 1, 1.7f);
		Run(1);
		Assert.Equal(0, The.player.transform.position.y);
		Scenes.Tap("release", "jump");
		Run(0.05f);
		// Dying just after a jump press passes the upward velocity on to the ragdoll's first body.
		Scenes.Tap("press", "jump");
		Run(0.1f);
		Scenes.Tap("trap");
		Assert.True(The.player.ragdoll.rigidBodies[0].velocity.y > 0);
	}

	[Fact]
	public void PressedControlButtonShowsPressed()
	{
		Start(1);
		Tap("play");
		BoyControlButton jump = The.gameUI.controls.GetComponentsInChildren<BoyControlButton>().Single(b => b.type == BoyControlButton.Type.Jump);
		// Pressing shows the pressed sprites and lowers the icon by 1. Releasing restores the
		// normal background and an icon y of 0.
		Tap("press", "jump");
		Assert.True(The.player.pressingJump);
		Assert.Equal((jump.pressedSprite, jump.pressedIconSprite, -1f), (jump.backgroundImage.sprite, jump.iconImage.sprite, jump.iconImage.rectTransform.anchoredPosition.y));
		Tap("release", "jump");
		Assert.Equal((jump.normalSprite, 0f), (jump.backgroundImage.sprite, jump.iconImage.rectTransform.anchoredPosition.y));
	}
}
