// Stand-in for UnityEngine (not Unity's code): NavMeshObstacle (only switched on and off by the game; there is no navmesh to carve).
namespace UnityEngine
{
    public class NavMeshObstacle : Behaviour
    {
    }
}
