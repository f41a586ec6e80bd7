// Stand-in for UnityEngine (not Unity's code): UnityAction<T0>, the one-argument listener delegate.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
