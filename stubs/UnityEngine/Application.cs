// Stand-in for UnityEngine (not Unity's code): Application data folder and quit request.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string _dataPath;

        // A folder the host or a test sets; by default "Data" under the working directory. It is created when missing.
        public static string dataPath
        {
            get
            {
                if (_dataPath == null) _dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
                Directory.CreateDirectory(_dataPath);
                return _dataPath;
            }
            set { _dataPath = Path.GetFullPath(value); Directory.CreateDirectory(_dataPath); }
        }

        // Not Unity API: whether Quit was called, and how often.
        public static bool quitRequested;
        public static int quitCount;
        public static void Quit() { quitRequested = true; quitCount++; }
    }
}
