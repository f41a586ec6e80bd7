/*
 * Runs one mission step by step, called each frame by MissionSystem through MissionLoop. Each loop
 * adds frame time to timer, runs MissionStart once per entry, then MissionUpdate and the
 * overridable CheckMission. A met condition finishes the mission only after any DialogueTrigger
 * has stopped waiting and DialogueType3 reports its dialogue done. Finishing runs MissionExit,
 * which resets per-entry state and the system's action flags, then disables the death listener and
 * moves MissionSystem on to the next mission. Subclasses add their condition by overriding the
 * virtual steps and calling the base versions.
 */
using UnityEngine;
using UnityEngine.Events;

public class Mission : MonoBehaviour
{
    // 任务出口
    public bool isExit;

    // 任务开始触发
    public delegate void OnMissionStart();
    public OnMissionStart onMissionStart;
    // 任务一直触发
    public delegate void OnMissionUpdate();
    public OnMissionStart onMissionUpdate;
    // 任务完成触发
    public delegate void OnMissionComplete();
    public OnMissionComplete onMissionComplete;

    // 任务进行中计时
    protected float timer;
    protected MissionSystem missionSystem;

    // 该任务是否被初始化
    protected bool isNewLoop = true;

    // 任务条件是否已满足
    bool hasCurrMissionCompleted;

    // 任务名
    public string missionName = "寻找遗失的萌妹子";

    // 要完成的任务内容
    public string message = "Mission description...";
    // 相应计算规则
    public string extraMessage = string.Empty;

    PlayerDeathListener playerDeathListener;
    /// <summary>
    /// Finds or adds a PlayerDeathListener on this object and gives it an empty onDeath event if it
    /// has none, so the getter never returns null. It also stores the result in the field that
    /// MissionLoop later uses to disable it.
    /// </summary>
    public PlayerDeathListener PlayerDeathListener
    {
        get
        {
            playerDeathListener = GetComponent<PlayerDeathListener>();
            if (playerDeathListener == null)
            {
                playerDeathListener = base.gameObject.AddComponent<PlayerDeathListener>();
            }
            if (playerDeathListener.onDeath == null)
            {
                playerDeathListener.onDeath = new UnityEvent();
            }
            return playerDeathListener;
        }
    }


    void Awake()
    {
        missionSystem = MissionSystem.instance();
    }

    // 任务开始时触发
    public virtual void MissionStart()
    {
        if (PlayerDeathListener != null)
        {
            PlayerDeathListener.Activate();
        }

        if (onMissionStart != null)
        {
            onMissionStart();
        }
    }

    // 任务进行中触发
    public virtual void MissionUpdate()
    {
        if (onMissionUpdate != null)
        {
            onMissionUpdate();
        }
    }

    // 任务退出
    public virtual void MissionExit()
    {
        // Resets per-entry state. Setting isNewLoop back to true makes a later MissionLoop on this
        // mission run MissionStart again.
        timer = 0;
        isExit = false;
        isNewLoop = true;
        if (onMissionComplete != null)
        {
            onMissionComplete();
        }
        missionSystem.MissionSystemReset();  // 恢复到初始状态
    }

    // 检测任务条件是否满足
    public virtual bool CheckMission()
    {
        // The base condition is never met. Subclasses return true from their own flags first and
        // fall back to this.
        return false;
    }

    // 任务完成，退出
    public void MissionComplete()
    {
        isExit = true;
    }

    public void MissionLoop()
    {
        timer += Time.deltaTime; // 计时
        if (isNewLoop)
        {
            MissionStart();  // 开始任务
            isNewLoop = false;
        }
        MissionUpdate(); // 任务进行中触发
        // While the condition holds, this asks the trigger for its delayed dialogue on every
        // frame. Completion itself waits for the checks below.
        if (CheckMission())  // 任务完成状态
        {
            hasCurrMissionCompleted = true;   // 任务完成
            if (Trigger != null)
            {
                Trigger.SendDialogueDelayed();
            }
        }
        // 任务完成判断
        if (Trigger != null)
        {
            // hasCurrMissionCompleted carries the met condition across frames, so a mission whose
            // check turns false later still completes once the dialogue finishes.
            if (!Trigger.IsWaitingForPush && DialogueType3.IsDialogueCompleted() && hasCurrMissionCompleted)
            {
                MissionComplete();
                hasCurrMissionCompleted = false;
            }
        }
        else if (DialogueType3.IsDialogueCompleted() && hasCurrMissionCompleted)
        {
            MissionComplete();
            hasCurrMissionCompleted = false;
        }

        if (isExit)  // 如果不在任务中
        {
            MissionExit(); // 退出任务
            // Uses the cached field, which the PlayerDeathListener getter in MissionStart has
            // already filled.
            playerDeathListener.Disable();
            missionSystem.NextMission();
        }
    }

    DialogueTrigger trigger;
    DialogueTrigger Trigger
    {
        get
        {
            if (trigger == null)
            {
                trigger = GetComponent<DialogueTrigger>();
            }
            return trigger;
        }
    }
}
