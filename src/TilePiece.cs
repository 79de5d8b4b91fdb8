using UnityEngine;

public class TilePiece : MonoBehaviour
{
	bool generated;
	Vector3 generatedPosition;
	Quaternion generatedRotation;
	bool generatedActive;

	public virtual void Setup()
	{
	}

	public void Generate()
	{
	}

	public void LateGenerate()
	{
		generated = true;
		generatedPosition = transform.localPosition;
		generatedRotation = transform.localRotation;
		generatedActive = gameObject.activeSelf;
	}

	//a revive puts the piece back as it was generated
	public virtual void Restart()
	{
		if (!generated)
			return;
		transform.localPosition = generatedPosition;
		transform.localRotation = generatedRotation;
		gameObject.SetActive(generatedActive);
	}
}

public class Block : TilePiece
{
}

public class Platform : TilePiece
{
}

public class CrumblingPlatform : Platform
{
}

public class PressurePlate : TilePiece
{
}

public class Ledge : TilePiece
{
}

public class Trigger : TilePiece
{
}

public class SpikePlatform : Platform
{
	internal bool triggered;

	void OnTriggerEnter(Collider other)
	{
		Pawn pawn = other.GetComponentInParent<Pawn>();
		if (!pawn)
			return;
		triggered = true;
		pawn.Death(Pawn.DeathType.Spikes, transform, true);
	}

	public override void Restart()
	{
		base.Restart();
		triggered = false;
	}
}
