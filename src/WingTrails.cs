/*
 * Toggles emission on two pairs of wing trails, main and glow, each pair on its own so either can
 * run without the other.
 */
using UnityEngine;

public class WingTrails : MonoBehaviour {
    public TrailRenderer leftTrailRenderer;
    public TrailRenderer rightTrailRenderer;
    public TrailRenderer leftTrailRendererGlow;
    public TrailRenderer rightTrailRendererGlow;
    void OnDisable() {
    }
    
    public void SetActive(bool active) {
        leftTrailRenderer.emitting  = active;
        rightTrailRenderer.emitting = active;
    }

    public void SetActiveGlow(bool active) {
        leftTrailRendererGlow.emitting  = active;
        rightTrailRendererGlow.emitting = active;
    }
}
