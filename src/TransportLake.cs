using UnityEngine;

/// <summary>
/// A lake the player travels from: while the player stands in its trigger, the Action button
/// opens the map through lakeProxy (UI_MapContent.ShowCanvas).
/// </summary>
public class TransportLake : MonoBehaviour
{
    public static TransportLake instance;

    public delegate void LakeProxy();
    public LakeProxy lakeProxy;

    public bool isLakeReadyToUse;

    void Awake()
    {
        instance = this;
    }

    void OnTriggerEnter(Collider other)
    {
        // Layer 8 is the player.
        if (other.gameObject.layer == 8)
        {
            isLakeReadyToUse = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            UI_PickUpNotice.PressKeyToDo(true, transform, "使用");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 8)
        {
            isLakeReadyToUse = false;
            UI_PickUpNotice.PressKeyToDo(false);
        }
    }

    public void UseLake()
    {
        lakeProxy();
    }
}
