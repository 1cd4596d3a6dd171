/*
 * Only stores a platform, its two target transforms and a rotation flag; no movement is performed
 * here.
 */
using UnityEngine;

public class PlateformMover : MonoBehaviour
{
    public bool followRotation = false;
    public GameObject plateform;
    public Transform inactivePosition;
    public Transform activePosition;

    void Update()
    {
    }
}
