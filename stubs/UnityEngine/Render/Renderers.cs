// Stand-in for UnityEngine.Renderer/MeshRenderer/TrailRenderer, Material, Sprite, Font (Unity engine, not available here): inert, records what is set.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Sprite : Object { }

    public class Font : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        private Material shared;
        public Material material
        {
            // Unlike Unity, no per-renderer copy of the shared material is made.
            get { if (shared == null) shared = new Material { name = "Default-Material" }; return shared; }
            set { shared = value; }
        }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
    }
}
