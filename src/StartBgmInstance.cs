/*
 * Holds a BGMAudioSource pair in startBgm. Its instance property finds the first StartBgmInstance
 * in the scene and caches it, or returns null when none exists.
 */
using UnityEngine;

public class StartBgmInstance : MonoBehaviour
{
    public static StartBgmInstance _instance;
    public BGMAudioSource startBgm;
    
    private StartBgmInstance() { }

    private static StartBgmInstance Instance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType<StartBgmInstance>();
        }
        return _instance;
    }

    public static StartBgmInstance instance
    {
        get
        {
            return Instance();
        }
    }
}
