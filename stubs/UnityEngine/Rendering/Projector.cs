// Stand-in for UnityEngine (not Unity's code): Projector keeping its material and projection settings.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;
    }
}
