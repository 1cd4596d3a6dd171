using UnityEngine;

/// <summary>
/// Holds the arrow object; Update does nothing.
/// </summary>
public class CampsDirections : MonoBehaviour
{
    public GameObject arrow;

    void Update()
    {        
    }
}
