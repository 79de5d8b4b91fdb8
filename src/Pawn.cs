/*
 * Moves a pawn each frame from its state: running gives a constant horizontal speed in the facing
 * direction, and a jump keeps its vertical speed under gravity until the pawn falls back to its
 * take-off height. Dead or kinematic pawns get zero velocity. Death hides the model, puts a
 * ragdoll copy in its place and spawns gore; Revive undoes this.
 */
using UnityEngine;

public class Pawn : PawnBase
{
	public enum Direction
	{
		Left,
		Right
	}

	public enum State
	{
		Standing,
		Running
	}

	public enum DeathType
	{
		None,
		Generic,
		Spikes,
		Slicer,
		Landing,
		Falling,
		Fight
	}

	public float runSpeed = 6;
	public float jumpSpeed = 10;
	public float gravity = 30;
	public bool canInteract = true;
	public Ragdoll ragdollPrefab;
	public GameObject model;
	internal Direction direction = Direction.Right;
	internal State state;
	internal DeathType deathType;
	internal bool alive = true;
	internal bool isKinematic;
	internal Vector3 velocity;
	internal Ragdoll ragdoll;
	bool grounded = true;
	float groundHeight;

	protected virtual void Awake()
	{
		The.gameLogic.pawns.Add(this);
	}

	protected virtual void OnDestroy()
	{
		The.gameLogic.pawns.Remove(this);
	}

	protected virtual void Update()
	{
		Vector3 v = Vector3.zero;
		if (alive && !isKinematic)
		{
			if (state == State.Running)
				v.x = direction == Direction.Right ? runSpeed : -runSpeed;
			if (!grounded)
				v.y = velocity.y - gravity * Time.deltaTime;
		}
		velocity = v;
		transform.position += velocity * Time.deltaTime;
		//a jump ends at the height it left
		if (!grounded && transform.position.y <= groundHeight)
		{
			transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
			grounded = true;
		}
	}

	public void Jump()
	{
		if (!grounded)
			return;
		grounded = false;
		// Only a grounded pawn can jump. The landing height is fixed at take-off, so ground that
		// is higher or lower does not change where the jump ends.
		groundHeight = transform.position.y;
		velocity.y = jumpSpeed;
	}

	public void SetDirection(Direction d, bool instant = false)
	{
		direction = d;
		transform.rotation = Quaternion.Euler(0, d == Direction.Right ? 90 : -90, 0);
	}

	public void SwitchState(State s)
	{
		state = s;
	}

	public void SnapToPosition(Vector3 p)
	{
		transform.position = p;
	}

	public virtual void Death(Pawn.DeathType type, Transform deathTrans, bool onlyIfAlive = false, Pawn killerPawn = null)
	{
		if (onlyIfAlive && !alive)
			return;
		alive = false;
		deathType = type;
		state = State.Standing;
		model.SetActive(false);
		// Any ragdoll left from an earlier death is removed before a new one is made, so this path
		// keeps at most one ragdoll per pawn.
		if (ragdoll)
			Destroy(ragdoll.gameObject);
		ragdoll = Instantiate(ragdollPrefab, transform.position, transform.rotation);
		ragdoll.Setup(this);
		ragdoll.SetForce(velocity, Vector3.zero);

		// Spike deaths use the spiked blood prefab; every other death type uses the simple spurt.
		GoreEffect gore = type == DeathType.Spikes ? The.prefabs.spikedBlood : The.prefabs.simpleBloodSpurt;
		if (gore)
			Instantiate(gore, transform.position, Quaternion.identity);
	}

	public void Revive()
	{
		alive = true;
		deathType = DeathType.None;
		if (ragdoll)
			Destroy(ragdoll.gameObject);
		model.SetActive(true);
		state = State.Standing;
	}
}
