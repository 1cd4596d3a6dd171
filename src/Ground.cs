/*
 * Holds the playable bounds and a camera bounds box, sets terrain detail from the quality setting
 * every frame, and clamps transforms into the playable bounds.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    public Terrain terrain;
    public Bounds bounds;
    public Bounds cameraBounds;

    /// <summary>
    /// High-quality terrain uses a pixel error of 2, otherwise the terrain's default of 5.
    /// </summary>
    void Update()
    {
        if (Game.Instance.settings.highQualityTerrain)
        {
            terrain.heightmapPixelError = 2;
            return;
        }
        terrain.heightmapPixelError = 5;
    }

    /// <summary>
    /// Draws bounds in white and cameraBounds in grey when the object is selected in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Vector3 center = bounds.center;
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(center, bounds.size);
        center = cameraBounds.center;
        Gizmos.color = Color.grey;
        Gizmos.DrawWireCube(center, cameraBounds.size);
    }

    /// <summary>
    /// Each axis is clamped on its own. A point at x = 120 with bounds.max.x = 100 moves to x =
    /// 100, while y and z stay put if they are already inside.
    /// </summary>
    public void Clamp(Transform transform)
    {
        var pos = transform.position;
        pos.x = Mathf.Clamp(pos.x, bounds.min.x, bounds.max.x);
        pos.y = Mathf.Clamp(pos.y, bounds.min.y, bounds.max.y);
        pos.z = Mathf.Clamp(pos.z, bounds.min.z, bounds.max.z);
        transform.position = pos;
    }

}
