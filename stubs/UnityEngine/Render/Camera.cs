// Stand-in for UnityEngine.Camera (Unity engine, not available here): nothing is drawn; WorldToScreenPoint is a fixed simple projection.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public int renderCount;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public void Render() { renderCount++; }

        // Screen = (960 + dx*20, 540 + dy*20, distance) relative to the camera position.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float dx = position.x - cam.x, dy = position.y - cam.y, dz = position.z - cam.z;
            float dist = (float)System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return new Vector3(960f + dx * 20f, 540f + dy * 20f, dist);
        }
    }
}
