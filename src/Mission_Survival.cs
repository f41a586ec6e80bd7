/*
 * Completes once the accumulated mission timer passes survivalTimer, and shows the remaining whole
 * seconds as extra text.
 */
using UnityEngine;

public class Mission_Survival : Mission
{
    public float survivalTimer = 90f;
    public bool showExtraMessage = true;

    Mission_Survival()
    {
        message = "Survial  90s";
        extraMessage = "Over 90s";
    }

    public override void MissionStart()
    {
        base.MissionStart();
    }

    public override void MissionUpdate()
    {
        base.MissionUpdate();
        // Example: survivalTimer 90 and timer 12.4 give Floor(77.6) = 77, shown as 剩余 77秒. After
        // time runs out, the value is clamped at 0.
        float time = Mathf.Floor(survivalTimer - timer);
        if (time < 0)
        {
            time = 0;
        }
        if (showExtraMessage)
        {
            extraMessage = "剩余 " + time.ToString() + "秒";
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
        if (timer > survivalTimer)
        {
            return true;
        }

        return base.CheckMission();
    }
}
