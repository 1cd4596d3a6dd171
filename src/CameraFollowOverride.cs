/*
 * Offset values that CameraFollow adopts while inside this View trigger.
 */
using UnityEngine;

public class CameraFollowOverride : MonoBehaviour
{
    public Vector3 offset;
    public float offsetFactor;
    public Vector3 targetOffset;
}
