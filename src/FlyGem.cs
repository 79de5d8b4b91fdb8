/*
 * Launches a gem on a damped, gravity-driven path with side bounces, then pulls it onto a target
 * and destroys it. StartFlying must run before LateUpdate, since LateUpdate reads targetTransform;
 * it sets the shared position, velocity and target and starts the coroutine that drives positionT
 * and scale. All timing uses unscaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyGem : MonoBehaviour {

    public Transform model;
    public AnimationCurve targetMoveCurve = Rennotra.Math.Curves.CreateSmoothCurve();
    public AnimationCurve sizeCurve = Rennotra.Math.Curves.CreateSmoothCurve();

    internal Vector3 velocity;
    internal Vector3 gravity = new Vector3(0, -2, 0);
    internal Vector3 position;

    internal Transform targetTransform;
    float positionT;

    Vector3 rotationAxis;
    float rotationSpeed;

    void Awake() {
        position = transform.position;

        rotationAxis = Random.insideUnitSphere.normalized;
        rotationSpeed = Random.Range(300, 700);
        model.rotation = Random.rotation;
    }

    void LateUpdate() {
        // velocity loss
        velocity -= velocity * 5 * Time.unscaledDeltaTime;

        velocity += gravity * Time.unscaledDeltaTime;

        // bounce from the game area limits
        if (position.x < The.gameUI.leftSide.position.x && velocity.x < 0) {
            position.x = The.gameUI.leftSide.position.x;
            velocity.x *= -0.9f;
        }
        if (position.x > The.gameUI.rightSide.position.x && velocity.x > 0) {
            position.x = The.gameUI.rightSide.position.x;
            velocity.x *= -0.9f;
        }

        // The simulated velocity is multiplied by the canvas scale factor before it moves the
        // world position.
        position += velocity * The.gameUI.canvas.scaleFactor * Time.unscaledDeltaTime;

        // At positionT 0 the gem shows its simulated position, and at 1 it sits on the target.
        transform.position = Vector3.Lerp(position, targetTransform.position, positionT);
        model.Rotate(rotationAxis * rotationSpeed * Time.unscaledDeltaTime);
    }

    public void StartFlying(Vector3 pos, Transform target, Vector3 vel) {
        position = pos;
        transform.position = pos;
        targetTransform = target;
        velocity = vel;

        StartCoroutine(FlySequence());
    }

    IEnumerator FlySequence() {
        yield return new WaitForSecondsRealtime(Random.Range(0.25f, 0.5f));

        float t = 0;
        float duration = Random.Range(0.5f, 0.75f);
        // The starting scale is captured so the size curve multiplies it instead of replacing it.
        float sizeScale = model.localScale.x;
        while (t < 1) {
            t += (Time.unscaledDeltaTime / duration);
            float size = Mathf.Lerp(0f, 1, sizeCurve.Evaluate(t));
            positionT = Mathf.Lerp(0f, 1, targetMoveCurve.Evaluate(t));
            model.localScale = Vector3.one * sizeScale * size;
            yield return null;
        }

        Destroy(gameObject);
    }
}
