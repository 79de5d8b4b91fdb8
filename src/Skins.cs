using UnityEngine;

public class SkinElement : MonoBehaviour
{
	public enum Type
	{
		Head,
		Torso,
		Legs,
		Weapon
	}

	public Type type;
}

public class BodySkin : SkinElement
{
	public SkinnedMeshRenderer[] skinnedRenderers;

	public void Setup(SkinnedMeshRenderer target)
	{
		foreach (SkinnedMeshRenderer r in skinnedRenderers)
		{
			r.bones = target.bones;
			r.rootBone = target.rootBone;
		}
	}
}

public class Weapon : SkinElement
{
}
