/*
 * Completes when a bound dialogue finishes. MissionStart writes this dialogue's instance id into
 * DialogueType3 and clears its two flags. MissionUpdate latches checkFlag once DialogueType3
 * raises its completion flag, and exit clears the latch.
 */
using UnityEngine;

public class Mission_Dialog : Mission
{
    // 与任务相绑定的对话
    public SetDialogue setDialogue;

    bool checkFlag;
    int id;
    Mission_Dialog()
    {
        message = "去和小夜雀说说话";
    }

    void Start()
    {
        id = setDialogue.GetInstanceID();
    }

    public override void MissionStart()
    {
        base.MissionStart();

        // 绑定当前对话与该任务
        DialogueType3.Instance.mission_check_dialog_id = id;
        DialogueType3.Instance.mission_check_dialog_id_flag = false;
        DialogueType3.Instance.mission_check_dialog_complete_flag = false;
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
        if (DialogueType3.Instance.mission_check_dialog_complete_flag)
        {
            // The flag is latched, so the mission stays complete even if the completion flag is
            // cleared later.
            checkFlag = true;
        }
    }

    public override void MissionExit()
    {
        checkFlag = false;
        base.MissionExit();
    }

    public override bool CheckMission()
    {
        if (checkFlag)
        {
            return true;
        }

        return base.CheckMission();
    }
}
