/*
 * The hero. During gameplay and while alive, it turns the pressing flags into facing and running
 * or standing, and fires one jump and one attack per press. His death also locks the camera and
 * ends the game as a death, once only.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : Pawn
{
	internal bool pressingLeft, pressingRight, pressingJump, pressingAttack;
	internal float startXPos;
	bool jumpHeld, attackHeld;

	protected override void Awake()
	{
		The.player = this;
		base.Awake();
	}

	//wears the last unlocked skins and weapon, the scene's own where none is unlocked
	void Start()
	{
		Wear(Var.unlockedHeadSkins);
		Wear(Var.unlockedTorsoSkins);
		Wear(Var.unlockedLegSkins);
		// The weapon is the last unlocked one; failing that, the default weapon, but only if
		// nothing is held yet.
		Weapon saved = Var.unlockedWeapons.Count > 0 ? The.resources.GetWeaponByName(Var.unlockedWeapons[Var.unlockedWeapons.Count - 1]) : null;
		if (saved)
			SetWeapon(saved);
		else if (!weapon && The.gameLogic.defaultWeapon)
			SetWeapon(The.gameLogic.defaultWeapon);
	}

	void Wear(List<string> unlocked)
	{
		BodySkin skin = unlocked.Count > 0 ? The.resources.GetSkinElementByName(unlocked[unlocked.Count - 1]) : null;
		if (skin)
			ApplyBodySkin(skin, false);
	}

	protected override void Update()
	{
		if (The.gameLogic.mode == GameMode.Gameplay && alive)
		{
			SwitchGroundState();
			//once per press
			if (pressingJump && !jumpHeld)
				Jump();
			if (pressingAttack && !attackHeld)
				Attack();
		}
		// The held flags update outside gameplay too, so a button held across a mode change does
		// not fire when play starts.
		jumpHeld = pressingJump;
		attackHeld = pressingAttack;
		base.Update();
	}

	public void SwitchGroundState()
	{
		if (pressingRight || pressingLeft)
		{
			// When both directions are pressed, Right wins.
			SetDirection(pressingRight ? Direction.Right : Direction.Left);
			SwitchState(State.Running);
		}
		else
			SwitchState(State.Standing);
	}

	//strikes every enemy within reach in front
	void Attack()
	{
		if (!weaponDrawn)
			return;
		float facing = direction == Direction.Right ? 1 : -1;
		foreach (Enemy enemy in The.gameLogic.enemies)
		{
			// Distance is signed by facing, so only enemies 0 to 2 units ahead count; e.g. facing
			// left at x 10, an enemy at 8.5 gives 1.5 and dies, while one at 11 gives -1 and is
			// spared.
			float distance = (enemy.transform.position.x - transform.position.x) * facing;
			if (enemy.alive && enemy.canInteract && distance >= 0 && distance <= 2)
				enemy.Death(DeathType.Fight, transform, true, this);
		}
	}

	public override void Death(Pawn.DeathType type, Transform deathTrans, bool onlyIfAlive = false, Pawn killerPawn = null)
	{
		// Read before base.Death clears alive, so the camera lock and game over happen only on the
		// death that actually killed him.
		bool wasAlive = alive;
		base.Death(type, deathTrans, onlyIfAlive, killerPawn);
		if (wasAlive)
		{
			The.gameCamera.SwitchType(GameCamera.Type.XLock, false);
			The.gameLogic.GameOver(GameOverType.Death);
		}
	}
}
