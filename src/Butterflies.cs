/*
 * Scatters the child butterflies at random points inside this object's collider bounds and keeps
 * each one flying toward its own random target. When a butterfly gets close to its target, a new
 * target inside the bounds is picked.
 */
using System.Collections.Generic;
using UnityEngine;

public class Butterflies : MonoBehaviour
{
    public Bounds bounds;
    private Component[] butterfliesAnim;
    private List<Vector3> targets = new List<Vector3>();

    private void Start()
    {
        // Collider bounds are in world space, so every position and target is a world point.
        bounds = GetComponent<Collider>().bounds;

        butterfliesAnim = GetComponentsInChildren(typeof(Animation));

        foreach(Animation bAnim in butterfliesAnim)
        {
            Vector3 p = RandomPointInBounds();
            bAnim.transform.position = p;

            // A random playback speed per animation keeps the wing beats out of step.
            foreach (AnimationState state in bAnim)
                state.speed = Random.Range(0.7f, 1.2f);

            targets.Add(RandomPointInBounds());
        }
    }

    private void Update()
    {
        int i = 0;
        foreach (Animation bAnim in butterfliesAnim)
        {
            GameObject b = bAnim.gameObject;
            // targets is filled in the same order as butterfliesAnim, so the running index pairs
            // each butterfly with its target.
            Vector3 target = targets[i];
            Vector3 pos = b.transform.position;
            Vector3 pertube = Random.insideUnitSphere * 2f;

            // Within 0.75 units of its target, the butterfly gets a new target.
            if (Vector3.Distance(pos, target) < 0.75f)
            {
                target = RandomPointInBounds();
                targets[i] = target;
            }

            // Moves 1% of the remaining distance each frame, so the speed depends on frame rate
            // and slows near the target; 10 units away means a step of 0.1.
            pos = Vector3.Lerp(pos, target, 0.01f);

            // Points the model's right axis toward the target.
            b.transform.right = target - pos;
            b.transform.position = pos;
            i++;
        }
    }

    private Vector3 RandomPointInBounds()
    {
        return new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), Random.Range(bounds.min.z, bounds.max.z));
    }
}
