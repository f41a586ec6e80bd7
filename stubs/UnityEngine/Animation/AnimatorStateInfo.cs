// Stand-in for UnityEngine (not Unity's code): AnimatorStateInfo, a snapshot of an Animator layer's state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int _full, _short;
        float _normalizedTime, _length, _speed;
        bool _loop;

        internal AnimatorStateInfo(int full, int shortHash, float normalizedTime, float length, float speed, bool loop)
        {
            _full = full; _short = shortHash; _normalizedTime = normalizedTime; _length = length; _speed = speed; _loop = loop;
        }

        public int fullPathHash { get { return _full; } }
        public int shortNameHash { get { return _short; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }
        public float speed { get { return _speed; } }
        public bool loop { get { return _loop; } }
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == _full || h == _short;
        }
    }
}
