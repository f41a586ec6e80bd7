/*
 * Keeps a dash resource between zero and actionMaxValue: UseDash spends the current character's
 * dashCost from PlayerSystem, and Update refills it at actionRecoverySpeed per second. state 1
 * idles while full, 2 refills until full, 3 freezes refilling, and any other value is resolved to
 * 1 or 2.
 */
using UnityEngine;

public class PlayerActionBar : MonoBehaviour
{
    public float actionRecoverySpeed;
    private float _actionValue = 1.0f;
    public float actionValue
    {
        get
        {
            return _actionValue;
        }
        set
        {
            // Clamps every write: with max 1, assigning 1.3 stores 1 and -0.2 stores 0.
            if (value > actionMaxValue)
            {
                _actionValue = actionMaxValue;
            }
            else if (value < 0.0f)
            {
                _actionValue = 0.0f;
            }
            else
            {
                _actionValue = value;
            }
        }
    }
    public float actionMaxValue = 1.0f;
    public float actionValuePercent { get { return actionValue / actionMaxValue; } }

    public int state = 1;

    public bool canDash
    {
        get
        {
            PlayerSystem playerSystem = PlayerSystem.instance;
         
            float cost = playerSystem.GetCurrCharacter().dashCost;

            if (actionValue >= cost) return true;
            else return false;
        }
    }

    private void Recovery()
    {
        switch (state)
        {
            case 1:
                if (actionValue < actionMaxValue) state = 2;
                break;
            case 2:
                // With speed 0.5, a bar at 0.2 of 1 takes 1.6 seconds; the setter clamps the last
                // step to max, and state returns to 1 the frame after.
                if (actionValue >= actionMaxValue) state = 1;
                else actionValue += actionRecoverySpeed * Time.deltaTime;
                break;
            case 3:
                break;
            default:
                if (actionValue < actionMaxValue) state = 2;
                else state = 1;
                break;
        }
    }

    public bool UseDash()
    {
        PlayerSystem playerSystem = PlayerSystem.instance;

        float cost = playerSystem.GetCurrCharacter().dashCost;

        if (actionValue >= cost)
        {
            actionValue -= cost;
            return true;
        }
        else return false;
    }

    private void Update()
    {
        Recovery();
    }

    public void RefreshActionBar()
    {
        _actionValue = actionMaxValue;
    }
}
