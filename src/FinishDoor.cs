/*
 * Sets itself as The.finishDoor; the hero touching it during gameplay plays the door sound and
 * wins.
 */
using UnityEngine;

public class FinishDoor : MonoBehaviour
{
	void Awake()
	{
		The.finishDoor = this;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.GetComponentInParent<Player>() && The.gameLogic.mode == GameMode.Gameplay)
		{
			Audio.PlayClip(The.sounds.finishDoorsOpening);
			The.gameLogic.GameOver(GameOverType.Win);
		}
	}
}
