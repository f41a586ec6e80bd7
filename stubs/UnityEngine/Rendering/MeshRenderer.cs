// Stand-in for UnityEngine (not Unity's code): MeshRenderer, a Renderer for a static mesh.
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
}
