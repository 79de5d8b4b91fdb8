using UnityEngine;

public class SpawnRandomObjects : MonoBehaviour
{
	public GameObject[] prefabList; //variants among the pattern's children, null means nothing
	internal int prefabIndex;

	public void Spawn(int index)
	{
		prefabIndex = index;
		for (int i = 0; i < prefabList.Length; i++)
		{
			if (prefabList[i])
				prefabList[i].SetActive(i == index);
		}
	}
}
