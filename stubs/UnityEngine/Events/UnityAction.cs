// Stand-in for UnityEngine (not Unity's code): UnityAction, the parameterless listener delegate.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
