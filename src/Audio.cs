/*
 * Plays one clip picked at random from a group, on a new object that is destroyed once the clip's
 * length has passed. A null group, a group with no clips, or a null pick plays nothing and returns
 * null.
 */
using UnityEngine;

public static class Audio
{
	//plays a clip of the group on a sound object that removes itself when done
	public static GameSound PlayClip(AudioGroup group, float volume = 1)
	{
		AudioClip clip = group != null ? group.GetClip() : null;
		if (!clip)
			return null;

		GameObject go = new GameObject("Sound: " + clip.name);
		GameSound sound = go.AddComponent<GameSound>();
		sound.source = go.AddComponent<AudioSource>();
		sound.source.clip = clip;
		sound.source.volume = volume;
		sound.source.Play();
		Object.Destroy(go, clip.length);
		return sound;
	}
}

[System.Serializable]
public class AudioGroup
{
	public AudioClip[] clips;

	public AudioClip GetClip()
	{
		if (clips == null || clips.Length == 0)
			return null;
		// Random.Range with int arguments leaves out the upper bound, so any index from 0 to
		// Length-1 can come up.
		return clips[Random.Range(0, clips.Length)];
	}
}

public class GameSound : MonoBehaviour
{
	public AudioSource source;
}
