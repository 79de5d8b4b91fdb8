/*
 * Tints every particle system under the effect, inactive ones included.
 */
using UnityEngine;

public class GameEffect : MonoBehaviour
{
	public void SetParticleColor(Color c)
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.startColor = c;
		}
	}
}
