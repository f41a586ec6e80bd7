// Stand-in for UnityEngine (not Unity's code): Texture, an image (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
