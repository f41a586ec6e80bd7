/*
 * Completes when every listed pickup has been destroyed. MissionStart records the list size and
 * configures the minimap mark of each non-null target. MissionUpdate removes entries that have
 * become null, which counts them as picked up, and updates the progress text. CheckMission
 * succeeds when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_Picked : Mission
{
    public GameObject miniMapMark;
    public GameObject inGameMark;
    public GameObject miniMapArrow;

    int targetCount;
    public List<GameObject> targetList = new List<GameObject>();

    public bool showInGameMark = true;
    public bool showArrow = true;

    public bool showExtraMessage = true;

    Mission_Picked()
    {
        message = "拾取天子油库里";
        extraMessage = "(00 / 01)";
    }

    public override void MissionStart()
    {
        base.MissionStart();

        // The count is taken before any filtering, so entries already null at start show as
        // picked. For example, 4 entries with one null give "(1 / 4)" on the first update.
        targetCount = targetList.Count;

        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i] == null)
            {
                continue;
            }
            UI_MiniMapMark mark = targetList[i].GetComponent<UI_MiniMapMark>();

            if (miniMapMark)
            {
                mark.miniMapMark = miniMapMark;
            }

            mark.showInGameMark = showInGameMark;
            mark.inGameMark = inGameMark;
            mark.showArrow = showArrow;
            mark.miniMapArrow = miniMapArrow;
            mark.Reset(miniMapMark != null, true, true);
        }
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
        if (targetList.Count > 0)
        {
            // 被拾取物品的列表
            List<int> list = new List<int>();
            for (int i = 0; i < targetList.Count; i++)
            {
                if (targetList[i] == null)
                {
                    list.Add(i);
                }
            }

            if (list.Count > 0)
            {
                // Removes from the highest collected index down, so earlier removals don't shift
                // indices still waiting to be removed. For example, nulls at 1 and 3 remove index
                // 3 first, then index 1.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    targetList.RemoveAt(list[i]);
                }
            }
        }
        if (showExtraMessage)
        {
            extraMessage = "(" + (targetCount - targetList.Count) + " / " + targetCount + ")";
        }
        else
        {
            extraMessage = string.Empty;
        }
    }

    public override void MissionExit()
    {
        base.MissionExit();
    }

    public override bool CheckMission()
    {
        if (targetList.Count <= 0)
        {
            return true;
        }

        return base.CheckMission();
    }
}
