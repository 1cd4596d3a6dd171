/*
 * Plays the intro clip through a VideoPlayer added at runtime that renders into videoTexture,
 * hides Quad and loads the "Menu" scene once the clip's length has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.Rendering.Universal;

public class Intro : MonoBehaviour
{
    public GameObject Canvas;
    public GameObject Quad;
    public GameObject Panel;
    public RawImage VideoImage;
    public Material FMVMaterial;
    public UniversalRenderPipelineAsset gameRenderAsset;
    public VideoClip clip;
    public RenderTexture videoTexture;
    /// <summary>
    /// Placeholder value; Start overwrites it with the clip's length.
    /// </summary>
    private float VideoDuration = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Show intro video");

        VideoPlayer player = Panel.AddComponent<VideoPlayer>();
        player.clip = clip;
        player.targetTexture = videoTexture;

        Quad.SetActive(false);
        VideoImage.color = Color.white;

        // The coroutine waits this many seconds instead of watching playback, so the scene switch
        // depends only on time.
        VideoDuration = (float)player.length;

        StartCoroutine(VideoFinished());
    }

    private IEnumerator VideoFinished()
    {
        yield return new WaitForSeconds(VideoDuration);
        SceneManager.LoadScene("Menu");
    }
}
