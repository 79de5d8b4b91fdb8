/*
 * A level piece that ends where the next one begins. Generate seeds one random stream, and each
 * spawner, in hierarchy order, takes the next index into its prefab list, so one seed always gives
 * one layout.
 */
using UnityEngine;

public class Pattern : MonoBehaviour
{
	public enum Type
	{
		RunPiece,
		Puzzle
	}

	public Type type;
	public int difficulty;
	public bool isPuzzle;
	public Transform endPoint; //where the next pattern starts
	public Enemy[] enemies = new Enemy[0];

	//the same seed picks the same variants
	public void Generate(int seed, int difficulty)
	{
		System.Random random = new System.Random(seed);
		foreach (SpawnRandomObjects spawner in GetComponentsInChildren<SpawnRandomObjects>(true))
		{
			spawner.Spawn(random.Next(spawner.prefabList.Length));
		}
	}

	public Vector3 GetEndPoint(int seed)
	{
		return endPoint.position - transform.position;
	}
}
