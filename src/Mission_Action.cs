/*
 * Completes when the player uses a hidden target object. While the mission is active, trigger
 * callbacks on the target set MissionSystem.needAction for objects on layer 8 and show a use
 * prompt. If MissionSystem.checkAction is set while a collider stays in the trigger, checkFlag
 * makes CheckMission succeed. Exit removes the callbacks, hides the minimap mark and clears the
 * prompt.
 */
using UnityEngine;

public class Mission_Action : Mission
{
    public GameObject target;

    UI_MiniMapMark mark;
    public bool checkFlag = false;

    Mission_Action()
    {
        message = "找到蜜汁钥匙";
    }

    // Use this for initialization
    void Start()
    {
        // The target's renderer and minimap mark start hidden; MissionStart shows the mark.
        Renderer render = target.GetComponent<Renderer>();
        if (render != null)
        {
            render.enabled = false;
        }
        mark = target.GetComponent<UI_MiniMapMark>();
        if (mark != null)
        {
            mark.enabled = false;
        }
    }

    public override void MissionStart()
    {
        base.MissionStart();
        ColliderListener.Get(target).onTriggerEnter = OnTargetEnter;
        ColliderListener.Get(target).onTriggerExit = OnTargetExit;
        ColliderListener.Get(target).onTriggerStay = OnTargetStay;
        if (mark != null)
        {
            mark.enabled = true;
        }
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
    }

    public override void MissionExit()
    {
        checkFlag = false;
        ColliderListener.Get(target).onTriggerEnter = null;
        ColliderListener.Get(target).onTriggerExit = null;
        ColliderListener.Get(target).onTriggerStay = null;
        if (mark != null)
        {
            mark.enabled = false;
        }
        base.MissionExit();
        UI_PickUpNotice.PressKeyToDo(false, null, "啥也不干");
    }

    public override bool CheckMission()
    {
        if (checkFlag)
        {
            return true;
        }

        return base.CheckMission();
    }

    void OnTargetEnter(Collider info)
    {
        if (info.gameObject.layer == 8)
        {
            missionSystem.needAction = true;
        }
    }

    void OnTargetExit(Collider info)
    {
        if (info.gameObject.layer == 8)
        {
            missionSystem.needAction = false;
        }
        UI_PickUpNotice.PressKeyToDo(false, null, "啥也不干");
    }

    void OnTargetStay(Collider info)
    {
        // checkAction is read only while a collider stays inside the target's trigger, and this
        // callback has no layer filter.
        if (missionSystem.checkAction)
        {
            checkFlag = true;
        }
        UI_PickUpNotice.PressKeyToDo(true, target.transform, "使用");
    }
}
