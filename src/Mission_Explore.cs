/*
 * Completes when an object on layer 8 enters the trigger of a target object. Start hides the
 * target's renderer and minimap mark. MissionStart shows the mark and hooks the enter callback,
 * and MissionExit undoes both.
 */
using UnityEngine;

public class Mission_Explore : Mission
{
    public GameObject target;
    UI_MiniMapMark mark;

    bool checkFlag;

    Mission_Explore()
    {
        message = "到达红魔馆正门";
    }

    void Start()
    {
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
        ColliderListener.Get(target).onTriggerEnter = OnTargetTriggerEnter;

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

        if (mark != null)
        {
            mark.enabled = false;
        }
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

    void OnTargetTriggerEnter(Collider info)
    {
        if (info.gameObject.layer == 8)
        {
            // Stays true until MissionExit, so leaving the area afterwards does not undo
            // completion.
            checkFlag = true;
        }
    }
}
