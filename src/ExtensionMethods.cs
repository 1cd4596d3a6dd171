/*
 * Float helpers: Remap maps a value linearly from one range onto another, and Wiggle feeds Perlin
 * noise through Remap.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static float Remap (this float value, float from1, float to1, float from2, float to2) {
        // For example, Remap(5, 0, 10, 0, 100) gives 5/10*100+0 = 50; values outside the first
        // range land outside the second.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
    
    public static float Wiggle (this float value, float speed, float min, float max) {
        return Mathf.PerlinNoise(value * speed, 1f).Remap(0f, 1f, min, max);
    }
}
