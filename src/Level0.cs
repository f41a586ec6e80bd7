/*
 * Prepares a level scene. It hides parts of the HUD, turns off switching, firing and melee, and
 * keeps only the level group chosen by PlayerData.LevelProgress. It then puts the player and the
 * camera at the start marker. All units are paused, and WaitToPlay unpauses them after waitToPlay
 * seconds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level0 : MonoBehaviour
{
    public List<GameObject> levelGroup = new List<GameObject>();

    public Transform playerStartPos;
    public Vector3 cameraOffset = new Vector3(0, 20, -10);
    public float waitToPlay = 3;

    private PlayerSystem ps { get { return PlayerSystem.instance; } }
    private int pauseCout = 0;
    void Start ()
	{
	    //ui chars show off
	    UI_Controller.instance.uiChar.GetComponent<CanvasGroup>().alpha = 0;
	    UI_Controller.instance.uiChar.secondIcon.gameObject.SetActive(false);
	    UI_Controller.instance.uiChar.secondCountText.gameObject.SetActive(false);
        UI_Controller.instance.uiMiniMap.gameObject.SetActive(false);
	    UI_Controller.instance.uiBomb.GetComponent<CanvasGroup>().alpha = 0;
        UI_Controller.instance.uiMagicPieces.GetComponent<CanvasGroup>().alpha = 0;
	    UI_Controller.instance.uiMission.gameObject.SetActive(false);

	    PlayerSystem.instance.enableSwitch = false;
	    PlayerSystem.instance.enableFire = false;
	    PlayerSystem.instance.enableMelee = false;

        RefreshLevelGroup(PlayerData.LevelProgress);

        var targetPos = playerStartPos.position;
        var targetRot = playerStartPos.rotation;

        // The marker is only needed for its pose, which has already been copied.
        Destroy(playerStartPos.gameObject);

        var targetCameraPos = targetPos;
	    targetCameraPos += cameraOffset;
        Camera.main.transform.position = targetCameraPos;
        ps.transform.position = targetPos;
        ps.transform.rotation = targetRot;

        UnitManger.instance.PauseAllUnit(true);
        // Recording the pause count lets WaitToPlay unpause only if no further pause was added in
        // the meantime.
        pauseCout = UnitManger.instance.pauseCount;
        Invoke("WaitToPlay",waitToPlay);
    }

    void WaitToPlay()
    {
        if (UnitManger.instance.pauseCount <= pauseCout)
        {
            UnitManger.instance.PauseAllUnit(false);
        }
        
    }

    /// <summary>
    /// Maps progress 2, 3 and 4 to groups 0, 1 and 2. Any other value falls to group 0.
    /// </summary>
    void RefreshLevelGroup(int level)
    {
        GameObject current = null;
        var id = 0;
        switch (level)
        {
            case 2:
                id = 0;
                break;
            case 3:
                id = 1;
                break;
            case 4:
                id = 2;
                break;
            default:
                break;
        }

        levelGroup[id].SetActive(true);
        current = levelGroup[id];

        // Every group still inactive after the chosen one is activated is removed from the list
        // and destroyed. Groups that were already active stay.
        var inactiveGroups = levelGroup.FindAll((x) => x.activeSelf == false).ToArray();
        for (int i = 0, j = inactiveGroups.Length; i < j; i++)
        {
            levelGroup.Remove(inactiveGroups[i]);
            Destroy(inactiveGroups[i]);
        }

        // If the chosen group has its own PlayerStartPos child, it replaces the inspector marker,
        // so Start must read playerStartPos after this call.
        if (current.transform.FindChild("PlayerStartPos"))        
            playerStartPos = current.transform.FindChild("PlayerStartPos");
    }
}
