/*
 * Renders each child building alone to a 512×512 texture from a camera and writes it as a PNG
 * named after the building. Capture hides every sibling, shows one building at a time, frames it
 * from its bounds and saves the frame. TestFocus only logs the active buildings and frames each in
 * turn.
 */
using UnityEngine;
using System.IO;

public class BuildingScreenshot : MonoBehaviour
{
    public RenderTexture renderTexture;
    public Camera cam;

    [ContextMenu("Capture")]
    void Capture()
    {
        // Each capture makes a new 512x512 target with a 32-bit depth buffer, releasing the last one.
        if (renderTexture != null)
            renderTexture.Release();
        renderTexture = new RenderTexture(512, 512, 32, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
        cam.targetTexture = renderTexture;

        // The inner loop hides all children on each pass, so only the current building is visible
        // when it renders.
        foreach (Transform building in transform)
        {
            foreach(Transform child in transform)
                child.gameObject.SetActive(false);

            building.gameObject.SetActive(true);

            Bounds b = CalculateBounds(building.gameObject);
            // The camera is backed off along its own view direction by five times the largest
            // bounds size; for example, a 2×3×1 building gives a distance of 15 from the origin,
            // raised by half its height.
            float distance = Mathf.Max(b.size.x, b.size.y, b.size.z) * 5f;
            cam.transform.position = (cam.transform.forward * -distance) + Vector3.up * (b.size.y / 2f);
            cam.Render();
            Screenshot(building.name);
        }
        
    }

    [ContextMenu("Test Focus")]
    void TestFocus()
    {
        foreach (Transform building in transform)
        {
            if (building.gameObject.activeSelf)
            {
                Debug.Log(building.gameObject.name);
                Bounds b = CalculateBounds(building.gameObject);
                float distance = Mathf.Max(b.size.x, b.size.y, b.size.z) * 5f;
                cam.transform.position = (cam.transform.forward * -distance);
            }
        }
    }

    public Bounds CalculateBounds(GameObject gameObject)
    {
        // The bounds start as a zero-size box at the origin, so the combined result always
        // includes the world origin as well as the renderers.
        Bounds combinedBounds = new Bounds();
        combinedBounds.size = Vector3.zero;

        foreach(var mr in gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            combinedBounds.Encapsulate(mr.bounds);
        }

        return combinedBounds;
    }

    private void Screenshot(string buildingName)
    {
        // Create a texture and apply the render texture data
        Texture2D outTexture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from the active render texture, so the capture target must be made
        // active first.
        RenderTexture.active = renderTexture;
        outTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        outTexture.Apply();

        // Write it to a PNG file
        byte[] contents = outTexture.EncodeToPNG();
        DestroyImmediate(outTexture);
        // The file is written into the project's assets folder at GUI/Buildings, overwriting any
        // image with the same name.
        File.WriteAllBytes(Application.dataPath + "/GUI/Buildings/" + buildingName + ".png", contents);
    }
}
