// Stand-in for UnityEngine.Light, RenderSettings, Shader globals and Gizmos (Unity engine, not available here): values recorded, nothing lit or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public class Shader : Object
    {
        public static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        public static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();

        public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globalColors[name] = value; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing; Unity draws a wireframe box in the Scene view.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
