// Stand-in for UnityEngine (not Unity's code): AnimatorStateInfo, a snapshot of an Animator layer's state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int _full, _short;
        float _normalizedTime;

        internal AnimatorStateInfo(int full, int shortHash, float normalizedTime)
        {
            _full = full; _short = shortHash; _normalizedTime = normalizedTime;
        }

        public int fullPathHash { get { return _full; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _full || h == _short;
        }
    }
}
