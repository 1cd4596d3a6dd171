// Stand-in for UnityEngine.Screen/Resolution/QualitySettings/ScreenCapture (Unity engine, not available here): fixed resolutions, settings recorded, screenshots are blank PNGs.
using System.IO;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        private static readonly Resolution[] fixedResolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 },
        };

        public static Resolution[] resolutions { get { return (Resolution[])fixedResolutions.Clone(); } }
        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }
        public static int setResolutionCount;

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen, 60); }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, preferredRefreshRate);
        }
        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate = 60)
        {
            // Unity applies a resolution change only when the current frame ends; here width,
            // height and currentResolution change at once.
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = mode;
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            setResolutionCount++;
        }
    }

    public static class QualitySettings
    {
        private static int level = 2;
        public static string[] names { get; } = { "Low", "Medium", "High", "Ultra" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0) index = 0;
            if (index >= names.Length) index = names.Length - 1;
            level = index;
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int s = superSize < 1 ? 1 : superSize;
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            // Unity writes the capture after the frame is rendered; here a blank image of the
            // screen size times superSize is written at once.
            File.WriteAllBytes(filename, Png.Blank(Screen.width * s, Screen.height * s));
        }
    }
}
