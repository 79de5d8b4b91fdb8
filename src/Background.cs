/*
 * Registers itself as The.background when it awakes.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	void Awake()
	{
		The.background = this;
	}
}
