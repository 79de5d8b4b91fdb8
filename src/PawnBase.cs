/*
 * Dresses a pawn. Each body skin is copied next to its slot's base renderer and bound to it,
 * replacing the copy worn before. A weapon copy is parented to the right hand when drawn and to
 * the holster otherwise. Copies take the original's name, so name lookups still match.
 */
using UnityEngine;

public class PawnBase : MonoBehaviour
{
	[System.Serializable]
	public class Bones
	{
		public Transform pelvis, belly, chest, head;
		public Transform armR, foreArmR, handR, armL, foreArmL, handL;
		public Transform thighR, legR, footR, thighL, legL, footL;
	}

	public Bones bones = new Bones();
	public SkinnedMeshRenderer baseHeadRenderer, baseTorsoRenderer, baseLegsRenderer;
	public BodySkin headSkin, torsoSkin, legSkin;
	public Transform holster;
	internal Weapon weapon;
	internal bool weaponDrawn;

	public void ApplyBodySkin(BodySkin skin, bool effect)
	{
		if (skin.type == SkinElement.Type.Head)
			headSkin = Wear(headSkin, skin, baseHeadRenderer);
		else if (skin.type == SkinElement.Type.Torso)
			torsoSkin = Wear(torsoSkin, skin, baseTorsoRenderer);
		else
			legSkin = Wear(legSkin, skin, baseLegsRenderer);

		if (effect && The.prefabs.equipEffect)
			Instantiate(The.prefabs.equipEffect, transform.position, Quaternion.identity);
	}

	BodySkin Wear(BodySkin worn, BodySkin skin, SkinnedMeshRenderer target)
	{
		if (worn)
			Destroy(worn.gameObject);
		// The copy sits under the target renderer's parent; renaming it drops the "(Clone)" suffix
		// that Instantiate adds.
		BodySkin s = Instantiate(skin, target.transform.parent);
		s.gameObject.name = skin.name;
		s.Setup(target);
		return s;
	}

	public void SetupWithSkins(BodySkin legs, BodySkin torso, BodySkin head, int weaponIndex)
	{
		ApplyBodySkin(legs, false);
		ApplyBodySkin(torso, false);
		ApplyBodySkin(head, false);
		// A negative index keeps the current weapon.
		if (weaponIndex >= 0)
			SetWeapon(The.resources.weapons[weaponIndex]);
	}

	public void SetWeapon(Weapon w)
	{
		if (weapon)
			Destroy(weapon.gameObject);
		weapon = Instantiate(w);
		weapon.gameObject.name = w.name;
		// The new weapon keeps the drawn or holstered state of the one it replaces.
		Hold(weaponDrawn, false);
	}

	public void DrawWeapon(bool animate)
	{
		Hold(true, animate);
	}

	public void HolsterWeapon(bool animate)
	{
		Hold(false, animate);
	}

	void Hold(bool draw, bool animate)
	{
		if (!weapon)
			return;
		weaponDrawn = draw;
		weapon.transform.SetParent(draw ? bones.handR : holster, false);
		// Zeroing local position and rotation puts the weapon exactly on the hand or holster.
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
		if (animate)
			Audio.PlayClip(draw ? The.sounds.drawSword : The.sounds.holsterSword);
	}
}

public class DummyPawn : PawnBase
{
}
