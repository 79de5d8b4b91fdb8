/*
 * Tints the effect's particles with the shared gore colour on Awake.
 */
using UnityEngine;

public class GoreEffect : GameEffect {
    private void Awake() {
        SetParticleColor(Var.goreColor);
    }
}
