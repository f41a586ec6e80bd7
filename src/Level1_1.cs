/*
 * Scripts a tutorial level by hooking handlers to Mission events in Awake. Start locks the bridge
 * switch, hides every enemy wave and hides most of the HUD. Each completed or started mission then
 * opens the way by removing a blocker or deactivating a magic wall. It may also reveal a HUD
 * element, show a tutorial panel after a delay, or spawn a wave that attacks the player.
 * mission6spawn's update drives six waves on a timer. Every spawn goes through a coroutine that
 * plays a spawn effect first and activates the agent afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level1_1 : MonoBehaviour
{
    public UI_TutorialCanvas TutorialCanvas;

    [Header("===移动教学===")]
    public Mission mission0_5;

    [Header("===击杀挡路的罪袋，去掉挡路的===")]
    public Mission mission1;
    public GameObject blocker1;
    
    [Header("===弹药教学===")]
    public Mission mission1_5;

    [Header("===血条教学 + Dash教学===")]
    public Mission mission1_6;
    
    [Header("===初次击杀白色蝴蝶后，去掉光墙===")]
    public Mission mission2;
    public MagicWall magicWall2;

    [Header("===初次击杀紫色蝴蝶后，去掉光墙===")]
    public Mission mission3;
    public MagicWall magicWall3;

    [Header("===炸开TNT，去掉挡路的===")]
    public Mission mission3_5;
    public GameObject blocker2;

    [Header("===得到Bomb后,显示Bomb教学，发一波怪===")]
    public Mission missionBomb1;
    public AIAgent[] waveBomb1;

    [Header("===得到Bomb后击杀一波怪，去掉光墙===")]
    public Mission mission4;
    public MagicWall magicWall4;

    [Header("===得到米斯蒂娅后，Switch教学，开关可攻击===")]
    public Mission mission4_5;
    public Unit bridgeSwitch;
    public GameObject Trigger1;
    public GameObject Trigger2;
    
    [Header("===二次击杀紫色蝴蝶后，Point教学，去掉光墙===")]
    public Mission mission5;
    public MagicWall magicWall5;

    [Header("===到达平台后，封住下去的路的光墙开启,平台启动===")]
    public Mission mission6;
    public MagicWall magicWall6;
    public Animator movePlatformAnimator;
    public GameObject blocker3;
    public Mission mission6spawn;
    public AIAgent[] wave1;
    public AIAgent[] wave2;
    public AIAgent[] wave3;
    public AIAgent[] wave4;
    public AIAgent[] wave5;
    public AIAgent[] wave6;   
    /// <summary>
    /// Advances only while waveUpdate is being called, measured in the frame's deltaTime.
    /// </summary>
    float SpawnTimer = 0f;
    public float wave1Time = 2f;
    public float wave2Time = 11;
    public float wave3Time = 20;
    public float wave4Time = 30;
    public float wave5Time = 40;
    public float wave6Time = 50;
    /// <summary>
    /// Cleared on spawn, so each wave appears at most once.
    /// </summary>
    bool wave1Flag = true;
    bool wave2Flag = true;
    bool wave3Flag = true;
    bool wave4Flag = true;
    bool wave5Flag = true;
    bool wave6Flag = true;

    [Header("===白发天子对话结束后，发一波怪===")]
    public Mission mission7;
    public AIAgent[] waveTenshi1;

    [Header("===击杀白发天子，关闭最后的光墙===")]
    public Mission mission8;
    public MagicWall magicWall7;

    [Header("===完成最终任务，移动镜头===")]
    public Mission mission9;

    private void Awake()
    {
        mission0_5.onMissionStart += mission0_5Start;

        mission1.onMissionComplete += mission1Complete;
        
        mission1_5.onMissionStart += mission1_5Start;

        mission1_6.onMissionStart += mission1_6Start;

        mission2.onMissionComplete += mission2Complete;

        mission3.onMissionComplete += mission3Complete;

        mission3_5.onMissionComplete += mission3_5Complete;

        missionBomb1.onMissionComplete += missionBomb1Complete;

        mission4.onMissionComplete += mission4Complete;

        mission4_5.onMissionComplete += mission4_5Complete;

        mission5.onMissionComplete += mission5Complete;

        mission6.onMissionComplete += mission6Complete;

        mission6spawn.onMissionUpdate += waveUpdate;

        mission7.onMissionComplete += mission7Complete;

        mission8.onMissionComplete += mission8Complete;

        mission9.onMissionComplete += mission9complete;
    }

	// Use this for initialization
	void Start () {
        // The switch can't be damaged, and its light and particles stay off until mission4_5
        // completes.
        bridgeSwitch.armorType = ArmorType.INVULNERABLE;
        var tempSwitch = bridgeSwitch.GetComponent<SwitchBridge>();
        tempSwitch.lt.enabled = false;
        tempSwitch.ps.Stop();
	    // Waves start inactive and appear only through SpawnUnitList.
	    DisableUnitList(waveBomb1);
        DisableUnitList(waveTenshi1);
        DisableUnitList(wave1);
	    DisableUnitList(wave2);
	    DisableUnitList(wave3);
	    DisableUnitList(wave4);
	    DisableUnitList(wave5);
	    DisableUnitList(wave6);

        //ui chars show off
        UI_Controller.instance.uiChar.GetComponent<CanvasGroup>().alpha =0;
        UI_Controller.instance.uiChar.secondIcon.gameObject.SetActive(false);
        UI_Controller.instance.uiChar.secondCountText.gameObject.SetActive(false);

        UI_Controller.instance.uiPlayerBars.GetComponent<CanvasGroup>().alpha = 0;
        UI_Controller.instance.uiBomb.GetComponent<CanvasGroup>().alpha = 0;
        UI_Controller.instance.uiPoint.pointAnimator.gameObject.SetActive(false);
        UI_Controller.instance.uiPoint.pointCount.gameObject.SetActive(false);
        UI_Controller.instance.uiMagicPieces.GetComponent<CanvasGroup>().alpha = 0;

	    PlayerSystem.instance.enableSwitch = false;
    }

    /// <summary>
    /// Called on each update of mission6spawn. With the default times, wave2 spawns on the first
    /// call where SpawnTimer exceeds 11. A single large step past several thresholds spawns all of
    /// those waves in the same call.
    /// </summary>
    void waveUpdate()
    {
        SpawnTimer += Time.deltaTime;
        if (SpawnTimer > wave1Time && wave1Flag)
        {
            wave1Flag = false;
            SpawnUnitList(wave1);
        }
        if (SpawnTimer > wave2Time && wave2Flag)
        {
            wave2Flag = false;
            SpawnUnitList(wave2);
        }    
        if (SpawnTimer > wave3Time && wave3Flag)
        {
            wave3Flag = false;
            SpawnUnitList(wave3);
        }
        if (SpawnTimer > wave4Time && wave4Flag)
        {
            wave4Flag = false;
            SpawnUnitList(wave4);
        }
        if (SpawnTimer > wave5Time && wave5Flag)
        {
            wave5Flag = false;
            SpawnUnitList(wave5);
        }
        if (SpawnTimer > wave6Time && wave6Flag)
        {
            wave6Flag = false;
            SpawnUnitList(wave6);
        }

    }

    void mission0_5Start()
    {
        // The tutorial panel appears one second after the mission starts.
        StartCoroutine(DelayCallFunc(1, TutorialCanvas.SetMoveTutorialCanvas));
    }

    void mission1Complete()
    {
        blocker1.SetActive(false);
    }

    void mission1_5Start()
    {
        UI_Controller.instance.uiChar.GetComponent<CanvasGroup>().alpha = 1;
        StartCoroutine(DelayCallFunc(1, TutorialCanvas.SetAmmoTutorialCanvas));
    }

    /// <summary>
    /// The coroutines run side by side, so the delays count from the same moment. The HP bar
    /// appears at 1 s, the HP tutorial at 2 s and the Dash tutorial at 2.2 s.
    /// </summary>
    void mission1_6Start()
    {
        StartCoroutine(DelayCallFunc(1, ShowHpBar));
        StartCoroutine(DelayCallFunc(2, TutorialCanvas.SetHpTutorialCanvas));
        StartCoroutine(DelayCallFunc(2.2f, TutorialCanvas.SetDashTutorialCanvas));
    }

    void ShowHpBar()
    {
        UI_Controller.instance.uiPlayerBars.GetComponent<CanvasGroup>().alpha = 1;
    }
    void mission2Complete()
    {
        magicWall2.Deactivate();
    }

    void mission3Complete()
    {
        magicWall3.Deactivate();
    }

    void mission3_5Complete()
    {
        blocker2.SetActive(false);
    }

    void missionBomb1Complete()
    {
        // The enemies and the bomb HUD appear at once, and the bomb tutorial follows a second
        // later.
        SpawnUnitList(waveBomb1);
        UI_Controller.instance.uiBomb.GetComponent<CanvasGroup>().alpha = 1;
        StartCoroutine(DelayCallFunc(1, TutorialCanvas.SetBombTutorialCanvas));

    }

    void mission4Complete()
    {
        magicWall4.Deactivate();
    }

    /// <summary>
    /// Reverses the lock from Start: the switch takes damage again, its effects come on, and the
    /// secondary character HUD and switching are enabled.
    /// </summary>
    void mission4_5Complete()
    {
        bridgeSwitch.armorType = ArmorType.NORMAL;
        var tempSwitch = bridgeSwitch.GetComponent<SwitchBridge>();
        tempSwitch.lt.enabled = true;
        tempSwitch.ps.Play();

        UI_Controller.instance.uiChar.secondIcon.gameObject.SetActive(true);
        UI_Controller.instance.uiChar.secondCountText.gameObject.SetActive(true);

        PlayerSystem.instance.enableSwitch = true;

        StartCoroutine(DelayCallFunc(1, TutorialCanvas.SetSecondaryTutorialCanvas));
    }

    void mission5Complete()
    {
        magicWall5.Deactivate();
        UI_Controller.instance.uiPoint.pointAnimator.gameObject.SetActive(true);
        UI_Controller.instance.uiPoint.pointCount.gameObject.SetActive(true);
        StartCoroutine(DelayCallFunc(1, TutorialCanvas.SetPointTutorialCanvas));
        // Trigger1 and Trigger2 are turned on only after this mission.
        Trigger1.SetActive(true);
        Trigger2.SetActive(true);
    }

    void mission6Complete()
    {
        // Activate, unlike the other handlers, raises a wall and closes the way back while the
        // platform starts moving.
        magicWall6.Activate();
        blocker3.SetActive(true);
        movePlatformAnimator.Play("MovePlatformMoving");
    }

    void mission7Complete()
    {
        SpawnUnitList(waveTenshi1);
    }
    void mission8Complete()
    {
        magicWall7.Deactivate();
    }

    /// <summary>
    /// Three two-second tweens run in parallel. They move the camera offset z to 9, the distance to
    /// 20 and the ground angle to 45.
    /// </summary>
    void mission9complete()
    {
        DOTween.To(
            () => CameraSystem.instance.cameraTargetOffset.z,
            x => CameraSystem.instance.cameraTargetOffset.z = x,
            9,
            2f
            );
        DOTween.To(
            () => CameraSystem.instance.distanceToTarget,
            x => CameraSystem.instance.distanceToTarget = x,
            20,
            2);
        DOTween.To(
           () => CameraSystem.instance.angleWithGround,
           x => CameraSystem.instance.angleWithGround = x,
           45,
           2);
    }
    void DisableUnitList(AIAgent[] agentList)
    {
        for (var i = 0; i < agentList.Length; i++)
        {
            agentList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Each agent gets its attack order at once, while its object is still inactive. It appears
    /// later: with the defaults, the effect plays at 1 s and the agent shows at 2.5 s.
    /// </summary>
    void SpawnUnitList(AIAgent[] agentList)
    {
        for (var i = 0; i < agentList.Length; i++)
        {
            SpawnUnit(agentList[i]);
            agentList[i].IssueCommand(AiCommand.AttackTarget, PlayerSystem.instance.thisUnit);
        }
    }

    void SpawnUnit(AIAgent agent ,float delayTime = 1.0f ,float effectDelayTime = 1.5f )
    {
        StartCoroutine(SpawnUnitsCoroutine( agent , delayTime ,effectDelayTime));
    }

    /// <summary>
    /// The effect is placed at the agent's chest attach point while the agent is still hidden.
    /// </summary>
    IEnumerator SpawnUnitsCoroutine(AIAgent agent, float delayTime, float effectDelayTime)
    {
        yield return new WaitForSeconds(delayTime);
        EffectSystem.CreateEffect(EffectType.SpawnEffect, agent.thisUnit.attachPoints.chest.position, agent.transform.rotation);
        yield return new WaitForSeconds(effectDelayTime);
        agent.gameObject.SetActive(true);
    }
    /// <summary>
    /// Runs func once after delayTime seconds. Several can be pending at the same time.
    /// </summary>
    IEnumerator DelayCallFunc(float delayTime , System.Action func)
    {
        yield return new WaitForSeconds(delayTime);
        func.Invoke();
    }
}
