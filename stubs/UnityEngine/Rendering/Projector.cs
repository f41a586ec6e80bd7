// Stand-in for UnityEngine (not Unity's code): Projector keeping its orthographic size.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; } = 10f;
    }
}
