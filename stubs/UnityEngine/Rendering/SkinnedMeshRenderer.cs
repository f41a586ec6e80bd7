// Stand-in for UnityEngine (not Unity's code): SkinnedMeshRenderer, a Renderer for a skinned mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer { }
}
