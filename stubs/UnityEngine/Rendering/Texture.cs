// Stand-in for UnityEngine (not Unity's code): Texture, an image of a given size (no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
