/*
 * Runs a collect objective. Start caches the UI_MiniMapMark components found on closeMarkObj and
 * disables them, and MissionStart enables them. MissionUpdate rebuilds the progress text from
 * PlayerSystem.instance.missionItemGet, and MissionExit disables the marks again. CheckMission
 * reports done once that shared count reaches itemNumber, and otherwise defers to the base check.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Done once PlayerSystem.missionItemGet reaches itemNumber; the counter is shared and zeroed on
/// exit.
/// </summary>
public class Mission_Collect : Mission
{
    public float itemNumber;

    public GameObject[] closeMarkObj;
    List<UI_MiniMapMark> mark = new List<UI_MiniMapMark>();
    public bool showExtraMessage = true;

    Mission_Collect()
    {
        message = "收集秘制石头";
        extraMessage = "(00 / 04)";
    }

    void Start()
    {
        for (int i = 0; i < closeMarkObj.Length; i++)
        {
            // Entries that are null or lack UI_MiniMapMark are skipped, so mark can hold fewer
            // items than closeMarkObj.
            if (closeMarkObj[i] != null && closeMarkObj[i].GetComponent<UI_MiniMapMark>() != null)
            {
                mark.Add(closeMarkObj[i].GetComponent<UI_MiniMapMark>());
            }
        }
        // The marks stay disabled until MissionStart enables them.
        SetAllMarkEnable(false);
    }

    public override void MissionStart()
    {
        base.MissionStart();
        SetAllMarkEnable(true);
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
        float collectedNumber = PlayerSystem.instance.missionItemGet;
        if (showExtraMessage)
        {
            // Ceil hides fractional counts; 2.3 of 4 shows "(3 / 4)".
            extraMessage = "(" + Mathf.Ceil(collectedNumber) + " / " + Mathf.Ceil(itemNumber) + ")";
        }
        else
        {
            extraMessage = string.Empty;
        }
    }

    public override void MissionExit()
    {
        // Zeroed before base exit so the next collect objective starts its count from zero.
        PlayerSystem.instance.missionItemGet = 0;
        SetAllMarkEnable(false);
        base.MissionExit();
    }

    public override bool CheckMission()
    {
        float collectedNumber = PlayerSystem.instance.missionItemGet;
        // With itemNumber 4, a count of 4 or more completes the objective; below that,
        // base.CheckMission decides.
        if (collectedNumber >= itemNumber)
        {
            return true;
        }
        return base.CheckMission();
    }

    void SetAllMarkEnable(bool enable)
    {
        for (int i = 0; i < mark.Count; i++)
        {
            // Marks destroyed after Start read as null here and are skipped.
            if (mark[i] != null)
            {
                mark[i].enabled = enable;
            }
        }
    }
}
