using UnityEngine;

public class Player : Pawn
{
	internal bool pressingLeft, pressingRight, pressingJump, pressingAttack;
	internal float startXPos;

	protected override void Awake()
	{
		The.player = this;
		base.Awake();
	}

	void Start()
	{
		if (!weapon && The.gameLogic.defaultWeapon)
			SetWeapon(The.gameLogic.defaultWeapon);
	}

	protected override void Update()
	{
		if (The.gameLogic.mode == GameMode.Gameplay && alive)
			SwitchGroundState();
		base.Update();
	}

	public void SwitchGroundState()
	{
		if (pressingRight || pressingLeft)
		{
			SetDirection(pressingRight ? Direction.Right : Direction.Left);
			SwitchState(State.Running);
		}
		else
			SwitchState(State.Standing);
	}

	public override void Death(Pawn.DeathType type, Transform deathTrans, bool onlyIfAlive = false, Pawn killerPawn = null)
	{
		bool wasAlive = alive;
		base.Death(type, deathTrans, onlyIfAlive, killerPawn);
		if (wasAlive)
		{
			The.gameCamera.SwitchType(GameCamera.Type.XLock, false);
			The.gameLogic.GameOver(GameOverType.Death);
		}
	}
}
