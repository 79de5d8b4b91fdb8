/*
 * Enemies are pawns that sit in the game logic's enemy list while they exist. Touching a living
 * hero kills him. Restart brings an enemy back alive and standing at its recorded start position.
 */
using UnityEngine;

public class Enemy : Pawn
{
	Vector3 startPosition;

	protected override void Awake()
	{
		base.Awake();
		The.gameLogic.enemies.Add(this);
		startPosition = transform.position;
	}

	protected void Start()
	{
		startPosition = transform.position;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		The.gameLogic.enemies.Remove(this);
	}

	//touching a living hero kills him
	void OnTriggerEnter(Collider other)
	{
		Player player = other.GetComponentInParent<Player>();
		if (player && alive && canInteract)
			player.Death(DeathType.Fight, transform, true, this);
	}

	public void Restart()
	{
		if (!alive)
			Revive();
		SnapToPosition(startPosition);
		SwitchState(State.Standing);
	}
}

public class GroundEnemy : Enemy
{
}
