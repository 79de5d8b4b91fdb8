using UnityEngine;

public class World : MonoBehaviour
{
	public AudioSource ambientSource;
	internal FullEnvironment environment;

	void Awake()
	{
		The.world = this;
	}

	public void SetEnvironment(FullEnvironment env)
	{
		environment = env;
		ambientSource.clip = env.ambientClip;
		ambientSource.Play();
	}

	public void BatchWorld()
	{
		StaticBatchingUtility.Combine(gameObject);
	}
}
