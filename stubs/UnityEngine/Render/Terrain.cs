// Stand-in for UnityEngine.Terrain/TerrainData (Unity engine, not available here): flat, no terrain exists unless a scene adds one.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
        public float GetSteepness(float x, float y) { return 0f; }
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain { get; set; }
        public TerrainData terrainData = new TerrainData();
        public float heightmapPixelError = 5f;

        // Flat terrain: the height above the terrain's own position is 0 everywhere.
        public float SampleHeight(Vector3 worldPosition) { return 0f; }

        private void OnEnable() { if (activeTerrain == null) activeTerrain = this; }
        private void OnDisable() { if (ReferenceEquals(activeTerrain, this)) activeTerrain = null; }
    }
}
