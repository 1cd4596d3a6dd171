/*
 * Shows or hides the camp boundary mesh, which Awake hides until Show(true) is called.
 */
using UnityEngine;

public class CampBoundaries : MonoBehaviour
{
    public Camp camp;

    [SerializeField] MeshRenderer meshRenderer;

    void Awake()
    {
        Show(false);
    }

    public void Show(bool display)
    {
        meshRenderer.enabled = display;
    }
}
