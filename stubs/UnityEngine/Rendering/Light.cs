// Stand-in for UnityEngine (not Unity's code): Light keeping its intensity.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
