/*
 * Holds the scene's list of level info and sets each level's locked flag from the saved progress
 * in Awake. Other code reaches it through instance(), which looks it up in the scene on first use
 * and caches it.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class StageLevelManager : MonoBehaviour
{
    private static StageLevelManager _instance;
    [Header("=== 储存关卡信息 ===")]
    public List<LevelInfo> levelList;
    public UI_LoadingScreenPanel loadingPanel;
    public UI_Store uiStore;

	private StageLevelManager(){}
	/// <summary>
	/// Not created here: this returns whichever instance FindObjectOfType finds, or null if the
	/// scene has none.
	/// </summary>
	public static StageLevelManager instance()
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<StageLevelManager>();
		}
		return _instance;
	}

    /// <summary>
    /// Unlocks levels 1 through LevelProgress and locks the rest; progress is clamped to the last
    /// index first.
    /// </summary>
    void Awake()
    {
		// levelList needs at least one entry, since index 0 is written unconditionally.
		int levelProgress = PlayerData.LevelProgress;
		if(levelProgress >= levelList.Count)
		{
			levelProgress = levelList.Count-1;
		}

		levelList[0].islocked = true;
		// Example: 5 levels, progress 2. This loop unlocks 1 to 3, the next loop relocks 3 and 4,
		// leaving 1 and 2 unlocked.
		for(int i=1;i<=levelProgress+1 && i<levelList.Count;++i){
			levelList[i].islocked = false;
		}
		for(int i=levelProgress+1;i<levelList.Count;++i){
			levelList[i].islocked = true;
		}
    }
}
