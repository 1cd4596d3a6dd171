// The host's builder of the Intro scene: the intro clip (a placeholder of a few seconds), then the menu.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class IntroScene
{
    public static void Build()
    {
        var intro = Make.Add<Intro>("Intro");
        intro.Canvas = Make.Obj("Canvas");
        intro.Quad = Make.Obj("Quad");
        intro.Panel = Make.Obj("Panel", intro.Canvas.transform);
        intro.VideoImage = Make.Add<RawImage>("VideoImage", intro.Canvas.transform);
        intro.clip = new VideoClip { name = "Intro", length = 4.0 };
        intro.videoTexture = new RenderTexture(1920, 1080, 0);
    }
}
