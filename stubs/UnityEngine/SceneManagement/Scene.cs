// Stand-in for UnityEngine.SceneManagement (not Unity's code): Scene, a loaded scene's name and build index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        string _name;
        int _buildIndex;

        internal Scene(string name, int buildIndex) { _name = name; _buildIndex = buildIndex; }

        public string name { get { return _name; } }
        public int buildIndex { get { return _buildIndex; } }
    }
}
