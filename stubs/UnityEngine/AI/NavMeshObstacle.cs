// Stand-in for UnityEngine.AI.NavMeshObstacle (Unity engine, not available here): an inert obstacle with its carving flag (no nav mesh to carve).
namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}
