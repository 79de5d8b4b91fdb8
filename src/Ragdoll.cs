/*
 * Turns a dead pawn into a physics ragdoll. Setup hides the ragdoll's own body renderers, clones
 * the pawn's head, torso and leg skins onto them, and copies the pawn's current bone pose so the
 * ragdoll starts where the pawn stood. SetForce then gives every rigidbody the same launch
 * velocity. Bone references come from Reset, which fills them by child object name in the editor,
 * and FixedUpdate keeps the pelvis from passing a fixed depth.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public Rigidbody[] rigidBodies;
    public Transform armatureHolder;
    public Transform[] detachingBones;

    public SkinnedMeshRenderer baseHeadRenderer;
    public SkinnedMeshRenderer baseTorsoRenderer;
    public SkinnedMeshRenderer baseLegsRenderer;
    public PawnBase.Bones bones = new PawnBase.Bones();

    public void Setup (Pawn pawn)
    {
        baseHeadRenderer.gameObject.SetActive (false);
        baseTorsoRenderer.gameObject.SetActive (false);
        baseLegsRenderer.gameObject.SetActive (false);

        // Each clone keeps the pawn skin's world position and rotation; it is then parented next
        // to the matching base renderer and handed that renderer in Setup.
        BodySkin ragdollHead = Instantiate (pawn.headSkin, pawn.headSkin.transform.position, pawn.headSkin.transform.rotation);
        BodySkin ragdollTorso = Instantiate (pawn.torsoSkin, pawn.torsoSkin.transform.position, pawn.torsoSkin.transform.rotation);
        BodySkin ragdollLegs = Instantiate (pawn.legSkin, pawn.legSkin.transform.position, pawn.legSkin.transform.rotation);
        ragdollHead.transform.SetParent (baseHeadRenderer.transform.parent);
        ragdollTorso.transform.SetParent (baseTorsoRenderer.transform.parent);
        ragdollLegs.transform.SetParent (baseLegsRenderer.transform.parent);
        ragdollHead.gameObject.SetActive (true);
        ragdollTorso.gameObject.SetActive (true);
        ragdollLegs.gameObject.SetActive (true);
        
        ragdollHead.Setup (baseHeadRenderer);
        ragdollTorso.Setup (baseTorsoRenderer);
        ragdollLegs.Setup (baseLegsRenderer);
        

        // Each arm is set before its forearm and each thigh before its leg. If these bones are
        // parent and child, that order matters, because setting a parent's world pose afterwards
        // would drag the child off its copied pose.
        BindTransform (pawn.bones.pelvis, bones.pelvis);
        BindTransform (pawn.bones.belly, bones.belly);
        BindTransform (pawn.bones.chest, bones.chest);
        BindTransform (pawn.bones.head, bones.head);
        BindTransform (pawn.bones.armR, bones.armR);
        BindTransform (pawn.bones.foreArmR, bones.foreArmR);
        BindTransform (pawn.bones.armL, bones.armL);
        BindTransform (pawn.bones.foreArmL, bones.foreArmL);
        BindTransform (pawn.bones.thighL, bones.thighL);
        BindTransform (pawn.bones.legL, bones.legL);
        BindTransform (pawn.bones.thighR, bones.thighR);
        BindTransform (pawn.bones.legR, bones.legR);
        
        // SetParent keeps world pose by default, so these bones leave their chain without jumping.
        foreach (var item in detachingBones) {
            item.SetParent (armatureHolder);
        }
    }

    void BindTransform (Transform from, Transform target)
    {
        target.position = from.position;
        target.rotation = from.rotation;
    }

    public void SetForce (Vector3 velocity, Vector3 angularVelocity)
    {
        // Every body gets the same linear and angular velocity. The angular cap is raised to 30 so
        // a large spin is not clipped at Unity's default limit.
        foreach (Rigidbody rb in rigidBodies) {
            rb.velocity = velocity;
            rb.maxAngularVelocity = 30f;
            rb.angularVelocity = angularVelocity;
        }
    }

    void FixedUpdate ()
    {
        if (bones.pelvis) {
            // Clamp example: a pelvis at z = -3 is put back to z = -1 with x and y unchanged; only
            // the pelvis is checked.
            if (bones.pelvis.position.z < -1f) {
                Vector3 v = bones.pelvis.position;
                v.z = -1f;
                bones.pelvis.position = v;
            }
        }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. It collects all child
    /// rigidbodies and matches child names such as "Base" or "Forearm.L" to bone fields; a later
    /// object with the same name overwrites an earlier one.
    /// </summary>
    void Reset ()
    {
        rigidBodies = GetComponentsInChildren<Rigidbody> ();
        var trans = GetComponentsInChildren<Transform> ();
        
        foreach (var t in trans) {
            switch (t.gameObject.name) {
                case "Base":
                    bones.pelvis = t.transform;
                    break;
                case "Belly":
                    bones.belly = t.transform;
                    break;
                case "Chest":
                    bones.chest = t.transform;
                    break;
                case "Head":
                    bones.head = t.transform;
                    break;
                case "Thigh.R":
                    bones.thighR = t.transform;
                    break;
                case "Thigh.L":
                    bones.thighL = t.transform;
                    break;
                case "Leg.R":
                    bones.legR = t.transform;
                    break;
                case "Leg.L":
                    bones.legL = t.transform;
                    break;
                case "Foot.R":
                    bones.footR = t.transform;
                    break;
                case "Foot.L":
                    bones.footL = t.transform;
                    break;
                case "Arm.R":
                    bones.armR = t.transform;
                    break;
                case "Arm.L":
                    bones.armL = t.transform;
                    break;
                case "Forearm.R":
                    bones.foreArmR = t.transform;
                    break;
                case "Forearm.L":
                    bones.foreArmL = t.transform;
                    break;
                case "Hand.R":
                    bones.handR = t.transform;
                    break;
                case "Hand.L":
                    bones.handL = t.transform;
                    break;
            }
        }
    }
}
