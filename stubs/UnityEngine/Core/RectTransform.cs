// Stand-in for UnityEngine (not Unity's code): RectTransform; its UI members are in stubs/UnityEngine/UI/RectTransform.cs.
namespace UnityEngine
{
    public partial class RectTransform : Transform { }
}
