/*
 * Completes when every listed target is dead for good. MissionStart drops null entries, records
 * the starting count and configures each target's minimap mark from this component's settings.
 * MissionUpdate removes targets that are dead with no rebirths left and rebuilds the progress
 * text. CheckMission succeeds once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission_Kill : Mission
{
    // 组件小地图标记
    public GameObject miniMapMark;
    // 游戏内揭牌
    public GameObject inGameMark;
    // 箭头
    public bool showArrow = false;
    public GameObject miniMapArrow;
    // 任务计数
    int targetCount;
    // 击杀目标列表
    public List<GameObject> targetList = new List<GameObject>();
    // 游戏内显示标记，是

    public bool showInGameMark = true;
    // 额外信息
    public bool showExtraMessage = true;

    Mission_Kill()
    {
        message = "Mission Kill Something.";
        extraMessage = "(0 / 0)";
    }

    public override void MissionStart()
    {
        base.MissionStart();

        // The index advances only when nothing was removed, because RemoveAt shifts the next entry
        // into position i.
        for (int i = 0; i < targetList.Count; )
        {
            if (targetList[i] == null)
            {
                targetList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        targetCount = targetList.Count;

        for (int i = 0; i < targetList.Count; i++)
        {
            UI_MiniMapMark mark = targetList[i].GetComponent<UI_MiniMapMark>();

            // When none is set here, the target keeps its own miniMapMark; Reset receives whether
            // one was supplied.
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
            // 已死亡并且不再可复活的目标
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < targetList.Count; i++)
            {
                if (!targetList[i].GetComponent<Unit>().isAlive)
                {
                    UnitDeathRebirth deathRebirth = targetList[i].GetComponent<Unit>().GetComponent<UnitDeathRebirth>();    // 再重生组件
                    if (deathRebirth)
                    {
                        // A target with UnitDeathRebirth counts only once rebirthCount reaches
                        // zero. A target without it counts at its first death.
                        if (deathRebirth.rebirthCount <= 0)    // 不再可复活
                        {
                            list.Add(targetList[i]);
                        }
                    }
                    else
                    {
                        list.Add(targetList[i]);
                    }
                }
            }

            // Removal happens after the scan, so the loop above never iterates over a shifting
            // list.
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    targetList.Remove(list[i]);
                }
            }
        }
        if (showExtraMessage)
        {
            // Example: with 5 targets at start and 3 still listed, the text is "(2 / 5)".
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
