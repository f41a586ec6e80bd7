/*
 * Runs the level's mission sequence and its game state. Each frame, Update advances gameTimer
 * while the state is RUN, calls MissionLoop on the mission at missionPtr, and switches to WIN once
 * the pointer passes the end of missionList. Missions call NextMission to move the pointer. A
 * change of gameState runs GameClear or GameOver once, by comparing it with the last handled state
 * in _gameState. needAction and checkAction are shared with missions and are cleared by
 * MissionSystemReset whenever a mission exits.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSystem : MonoBehaviour
{

    static MissionSystem _instance;

    // 任务入口，存放具体任务列表
    public List<Mission> missionList;
    public List<float> lag;

    // 任务列表指针
    public int missionPtr;
    public float gameTimer;

    public bool needAction;
    public bool checkAction;

    GameState _gameState;

    public GameState gameState;
    public int currentLevel = 0;
    public int nextLevel = 0;

    private MissionSystem() { }

    /// <summary>
    /// Returns the cached instance and searches the scene only while none is cached. If the scene
    /// has no MissionSystem, it returns null.
    /// </summary>
    public static MissionSystem instance()
    {
        // 没有则查找
        if (_instance == null)
        {
            _instance = FindObjectOfType<MissionSystem>();
        }

        return _instance;
    }

    // 当前任务名字
    public string missionName
    {
        get
        {
            if (missionList != null && missionPtr < missionList.Count)
            {
                return missionList[missionPtr].missionName;
            }
            return string.Empty;
        }
    }

    // 当前任务要求
    public string targetMessage
    {
        get
        {
            if (missionList != null && missionPtr < missionList.Count)
            {
                return missionList[missionPtr].message;
            }
            return string.Empty;
        }
    }

    public string extraMessage
    {
        get
        {
            if (missionList != null && missionPtr < missionList.Count)
            {
                return missionList[missionPtr].extraMessage;
            }
            return string.Empty;
        }
    }

    public PlayerDeathListener GetCurrDeathListener()
    {
        // Indexes the list without a range check, so missionPtr must point at an existing mission.
        return missionList[missionPtr].PlayerDeathListener;
    }
    void Start()
    {
        // 初始化为0
        gameTimer = 0;
        PlayerData.menuInitState = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameState == GameState.RUN)
        {
            gameTimer += Time.deltaTime;
        }
        if (missionList != null && missionPtr < missionList.Count)
        {
            missionList[missionPtr].MissionLoop();
        }
        else
        {
            gameState = GameState.WIN;

        }

        // The handled state lags behind gameState. WIN is set on every frame after the list ends,
        // but GameClear runs only on the first of those frames.
        if (_gameState != gameState)
        {
            _gameState = gameState;
            switch (_gameState)
            {
                case GameState.WIN:
                    GameClear();
                    break;
                case GameState.LOSE:
                    GameOver();
                    break;

            }
        }
    }

    public void SwitchGameState(GameState state)
    {
        gameState = state;
    }

    public void NextMission()
    {
        missionPtr++;

    }

    public void GameOver()
    {
        // 全体挂起
        UnitManger.instance.PauseAllUnit(true);
        PlayerData.menuInitState = currentLevel;
    }

    public void GameClear()
    {
        UnitManger.instance.PauseAllUnit(true);
        PlayerData.menuInitState = nextLevel;
        // Progress only rises. With LevelProgress 3 and nextLevel 2, it stays 3.
        if (PlayerData.LevelProgress < nextLevel)
        {
            PlayerData.LevelProgress = nextLevel;
        }
        SaveLoad.SetLevelProgress();
        SaveLoad.SetPoint();
        SaveLoad.SavePiece();
        SaveLoad.SetIkuSystemListData(true);
        SaveLoad.SetIkuSystemListData(false);
    }

    public void MissionSystemReset()
    {
        checkAction = false;
        needAction = false;
    }
}
