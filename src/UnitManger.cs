using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Registry of the units in the scene: every Unit adds itself in Awake and leaves in OnDestroy.
/// PauseAllUnit sends Pause or Unpause to all of them; pauseCount is the number of pauses not yet
/// undone.
/// </summary>
public class UnitManger : MonoBehaviour
{
    private static UnitManger _instance;
    public static UnitManger instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UnitManger>();
            }
            return _instance;
        }
    }

    [HideInInspector]
    public List<Unit> unitList = new List<Unit>();

    [HideInInspector]
    public int pauseCount;

    public void AddToUnitList(Unit unit)
    {
        if (!unitList.Contains(unit))
        {
            unitList.Add(unit);
        }
    }

    public void RemoveFromUnitList(Unit unit)
    {
        unitList.Remove(unit);
    }

    public int CheckUnitNumber()
    {
        return unitList.Count;
    }

    public void PauseAllUnit(bool pause)
    {
        if (pause)
        {
            pauseCount++;
        }
        else
        {
            pauseCount--;
        }

        // A copy, in case a unit's handler adds or removes units.
        List<Unit> units = new List<Unit>(unitList);
        for (int i = 0; i < units.Count; i++)
        {
            if (units[i])
            {
                units[i].HandleEvent(pause ? UnitEventType.Pause : UnitEventType.Unpause);
            }
        }
    }
}
