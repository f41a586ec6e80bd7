/*
 * Escort mission: it succeeds when targetUnit itself enters the targetPosition trigger and fails
 * when that unit is destroyed or dead. Start gathers the minimap marks on both objects and hides
 * them. MissionStart hooks the trigger and shows the marks, and MissionExit unhooks the trigger
 * and hides the marks again. On failure, MissionSystem's state is set to LOSE after
 * missionFailedDelay seconds, which makes MissionSystem run GameOver.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_Protect : Mission
{
    public GameObject targetPosition;
    public GameObject targetUnit;

    public float missionFailedDelay = 3f;
    bool missionFailedFlag;

    bool checkFlag;
    List<UI_MiniMapMark> mark = new List<UI_MiniMapMark>();

    Mission_Protect()
    {
        message = "保护河城荷取到达星莲船处";
    }

    void Start()
    {
        Renderer render = targetPosition.GetComponent<Renderer>();
        if (render != null)
        {
            render.enabled = false;
        }
        if (targetPosition.GetComponent<UI_MiniMapMark>() != null)
        {
            mark.Add(targetPosition.GetComponent<UI_MiniMapMark>());
        }
        if (targetUnit.GetComponent<UI_MiniMapMark>() != null)
        {
            mark.Add(targetUnit.GetComponent<UI_MiniMapMark>());
        }

        SetAllMarkEnable(false);
    }

    public override void MissionStart()
    {
        base.MissionStart();
        Debug.Log(message);
        ColliderListener.Get(targetPosition).onTriggerEnter = OnTargetTriggerEnter;
        SetAllMarkEnable(true);
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
        if (!missionFailedFlag)
        {
            if (targetUnit == null || !targetUnit.GetComponent<Unit>().isAlive)
            {
                // missionFailedFlag stops a new delayed loss from being scheduled on every later
                // frame. With the default 3 s delay, the state turns LOSE three seconds after the
                // unit is found dead.
                Invoke("Delaylose", missionFailedDelay);
                missionFailedFlag = true;
            }
        }
    }

    void Delaylose()
    {
        MissionSystem.instance().gameState = GameState.LOSE;
    }

    public override void MissionExit()
    {
        checkFlag = false;
        missionFailedFlag = false;
        ColliderListener.Get(targetPosition).onTriggerEnter = null;
        SetAllMarkEnable(false);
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

    // 返回的碰撞结果
    void OnTargetTriggerEnter(Collider info)
    {
        Debug.Log(info.gameObject.name);
        // Only the escorted object counts; the player or other units entering the trigger are
        // ignored.
        if (info.gameObject == targetUnit)
        {
            checkFlag = true;
        }
    }

    void SetAllMarkEnable(bool enable)
    {
        for (int i = 0; i < mark.Count; i++)
        {
            if (mark[i] != null)
            {
                mark[i].enabled = enable;
            }
        }
    }
}
