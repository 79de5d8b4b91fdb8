/*
 * Makes skeleton deaths scatter: after base death handling, every ragdoll body gets the enemy's
 * velocity plus a random integer push (8 to 11 on x) and a random spin.
 */
using UnityEngine;

public class SkeletonEnemy : GroundEnemy
{

    public override void Death (Pawn.DeathType type, Transform deathTrans, bool onlyIfAlive = false, Pawn killerPawn = null)
    {
        base.Death (type, deathTrans, onlyIfAlive, killerPawn);
        
        foreach (Rigidbody item in ragdoll.rigidBodies) {
            item.velocity = new Vector3 (velocity.x + Random.Range (8, 12), velocity.y + Random.Range (5, 12), Random.Range (-1, 1));
            item.maxAngularVelocity = 20f;
            item.angularVelocity = Random.insideUnitSphere.normalized * Random.Range (7, 20);
        }
    }
}
