// Stand-in for UnityEngine.AI (not Unity's code): the game writes `using UnityEngine.AI;`; the navigation types live in UnityEngine, so this marker only makes the namespace exist.
namespace UnityEngine.AI
{
    internal static class AINamespace
    {
    }
}
