/*
 * Scripts one level as a chain of mission callbacks. Awake hooks handlers onto each Mission's
 * start, update and complete events, and those handlers raise or drop magic walls, spawn enemy
 * groups, show tutorial prompts and play cutscene animations. Start hides every enemy group, so
 * they appear only through SpawnUnitList, which fades each unit in after a delay and sends it at
 * the player. Mission six's update event drives a timed wave schedule, and mission eight's
 * completion unlocks a character and runs the closing cutscene. Every coroutine runs on this
 * component, so deactivating its GameObject stops pending spawns and delayed calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level1_2 : MonoBehaviour {
	// 教程用canvas
	public UI_TutorialCanvas TutorialCanvas;
	
	[Header("===任务光墙开关 & 琪露诺教学===")]
	public Mission mission1;
	public MagicWall magicWall1;
	public Mission mission2;
	public MagicWall magicWall2;
	public Mission mission3;
	public MagicWall magicWall3;
	public Mission mission4;
	public MagicWall magicWall4;
	public Mission mission5;
	public MagicWall magicWall5;
	public Mission mission6;
	public MagicWall magicWall6;

	public ItemDropEnableList dropListLevel1_2;
	
	[Header("===魔法碎片 发怪 教学===")]
	public Mission mission7;
	public AIAgent[] wavePiece1;

	[Header("===圣辇船 多波发怪===")]
	public AIAgent[] wave1;
	public AIAgent[] wave2;
	public AIAgent[] wave3;
	public AIAgent[] wave4;
	public AIAgent[] wave5;
	public AIAgent[] wave6;
	public float wave1Time = 2;
	public float wave2Time = 7;
	public float wave3Time = 12;
	public float wave4Time = 18;
	public float wave5Time = 24;
	public float wave6Time = 30;
	/// <summary>
	/// Counts seconds only on frames where mission six raises its update event; each waveNFlag
	/// below is cleared once its wave has spawned, so no wave fires twice.
	/// </summary>
	private float SpawnTimer = 0;
	private bool wave1Flag = true;
	private bool wave2Flag = true;
	private bool wave3Flag = true;
	private bool wave4Flag = true;
	private bool wave5Flag = true;
	private bool wave6Flag = true;

	[Header("===快上车===")]
	public Mission mission7_4;
	public Mission mission7_5;
	public Mission mission8;

	public DialogueTrigger byakurenPreDialogueTrigger;
	public DialogueTrigger byakurenDialogueTrigger;
	public Animator Level1_2ShipAnim;
	public Animator Level1_2CamAnim;
	public Animator ByakurenAnim;
	public ParticleSystem ByakurenFix;

	public GameObject[] GroupList;

	/// <summary>
	/// True when mission seven's pickup is a magic piece; Start sets it, and mission7Complete uses
	/// it to decide whether to reveal the piece counter and its tutorial.
	/// </summary>
	private bool isMagicPiece = true;

	void Awake() {
		mission1.onMissionComplete += mission1Complete;

		mission2.onMissionStart += mission2Start;
		mission2.onMissionComplete += mission2Complete;

		mission3.onMissionStart += mission3Start;

		mission4.onMissionComplete += mission4Complete;
		mission5.onMissionComplete += mission5Complete;
		
		mission6.onMissionStart += mission6Start;
		mission6.onMissionComplete += mission6Complete;
		mission6.onMissionUpdate += waveUpdate;

		mission7.onMissionComplete += mission7Complete;

		mission7_4.onMissionComplete += mission7_4Complete;
		mission7_5.onMissionComplete += mission7_5Complete;

		mission8.onMissionComplete += mission8Complete;

		// GroupList objects stay hidden until GameEndAnim turns them back on.
		for(int i=0; i < GroupList.Length; i++) {
			GroupList[i].SetActive(false);
		}
	}

	void Start () {
		DisableUnitList(wavePiece1);

		DisableUnitList(wave1);
		DisableUnitList(wave2);
		DisableUnitList(wave3);
		DisableUnitList(wave4);
		DisableUnitList(wave5);
		DisableUnitList(wave6);

		// Requires mission7 to be a Mission_Picked whose first target carries a PowerUp. For a
		// piece pickup, the piece counter is made invisible (alpha 0) until mission7Complete sets
		// it back to 1.
		Mission_Picked pickedMission = mission7 as Mission_Picked;
		PowerUp powerUp = pickedMission.targetList[0].GetComponent<PowerUp>();
		if(powerUp.type == PowerUpType.PIECE) {
			isMagicPiece = true;
			UI_Controller.instance.uiMagicPieces.GetComponent<CanvasGroup>().alpha = 0;
		} else {
			isMagicPiece = false;
		}
	}

	void mission1Complete() {
		magicWall1.Deactivate();
	}

	void mission2Start() {
		magicWall1.Activate();
	}

	void mission2Complete() {
		magicWall1.Deactivate();
		magicWall2.Deactivate();
	}

	void mission3Start() {
		magicWall3.Activate();
	}

	void mission4Complete() {
		magicWall3.Deactivate();
		magicWall4.Deactivate();
		
		StartCoroutine(DelayCallFunc(2.0f, TutorialCanvas.SetSecondaryChangeTutorialCanvas));
		dropListLevel1_2.CIRNO_YUKKURI = true;
	}

	void mission5Complete() {
		magicWall5.Deactivate();
	}

	void mission6Start() {
		magicWall6.Activate();
		ByakurenAnim.CrossFade("Rest", 0.1f);
		ByakurenFix.Play();
		// Turns Byakuren on the ground plane toward the given point while the repair particles
		// play; mission6Complete turns her toward a second point and stops them.
		StartCoroutine(RotateToTarget(ByakurenAnim.gameObject, new Vector3(112,1.3f,18)));
	}

	void mission6Complete() {
		magicWall6.Deactivate();
		
		// The animator is switched on before CrossFade so the state change is played.
		Level1_2ShipAnim.enabled = true;
		Level1_2ShipAnim.CrossFade("Fixed", 0);
		ByakurenAnim.CrossFade("Idle", 0.1f);
		ByakurenFix.Stop();
		StartCoroutine(RotateToTarget(ByakurenAnim.gameObject, new Vector3(110,1.3f,18)));
	}

	void mission7Complete() {
		SpawnUnitList(wavePiece1);
		if(isMagicPiece) {
			UI_Controller.instance.uiMagicPieces.GetComponent<CanvasGroup>().alpha = 1;
			StartCoroutine(DelayCallFunc(2.0f, TutorialCanvas.SetMagicPieceTutorialCanvas));
		}
	}

	void mission7_4Complete() {
		byakurenPreDialogueTrigger.triggerDistance = 5f;
	}

	void mission7_5Complete() {
		byakurenDialogueTrigger.triggerDistance = 3f;
	}

	void mission8Complete() {
		// Adds Cirno to the allowed characters only if she is not already there, so repeated
		// completion adds no duplicate.
		if (!PlayerData.allowCharacterList.Contains(CharacterType.CIRNO)) PlayerData.allowCharacterList.Add(CharacterType.CIRNO);
		UI_Controller.instance.uiReport.delayTime = 6;
		StartCoroutine(GameEndAnim());
	}

	IEnumerator GameEndAnim() {
		// Timeline: the black mask fades in over 2 s, and at 2 s it fades out while the ship and
		// camera animators start their Go state. The player is moved off to (-1000, 0, 0), and
		// CameraSystem is disabled so it stops updating while the camera animator runs.
		UI_Controller.instance.uiBlackMask.ShowUI(2f);
		
		yield return new WaitForSeconds(2f);
		UI_Controller.instance.uiBlackMask.HideUI(2f);

		Level1_2ShipAnim.enabled = true;
		Level1_2ShipAnim.CrossFade("Go", 0);

		Level1_2CamAnim.enabled = true;
		Level1_2CamAnim.CrossFade("Go", 0);

		ByakurenAnim.gameObject.SetActive(false);
		PlayerSystem.instance.transform.position = new Vector3(-1000, 0 ,0);
		CameraSystem.instance.enabled = false;

		for(int i = 0; i < GroupList.Length; i++) {
			GroupList[i].SetActive(true);
		}
	}

	/// <summary>
	/// Called on each mission-six update. Each wave fires on the first call where the timer is
	/// strictly above its time; with defaults, wave3 spawns once SpawnTimer passes 12 s. A long
	/// frame can push the timer past several thresholds and spawn all of those waves in the same
	/// call.
	/// </summary>
	void waveUpdate() {
		SpawnTimer += Time.deltaTime;

		if(SpawnTimer > wave1Time && wave1Flag) {
			wave1Flag = false;
			SpawnUnitList(wave1);
		}
		if(SpawnTimer > wave2Time && wave2Flag) {
			wave2Flag = false;
			SpawnUnitList(wave2);
		}
		if(SpawnTimer > wave3Time && wave3Flag) {
			wave3Flag = false;
			SpawnUnitList(wave3);
		}
		if(SpawnTimer > wave4Time && wave4Flag) {
			wave4Flag = false;
			SpawnUnitList(wave4);
		}
		if(SpawnTimer > wave5Time && wave5Flag) {
			wave5Flag = false;
			SpawnUnitList(wave5);
		}
		if(SpawnTimer > wave6Time && wave6Flag) {
			wave6Flag = false;
			SpawnUnitList(wave6);
		}
	}
	
	void DisableUnitList(AIAgent[] agentList) {
		for(int i = 0; i < agentList.Length; i++) {
			agentList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The attack order is given right away, while the unit is still inactive until its spawn
	/// coroutine finishes.
	/// </summary>
	void SpawnUnitList(AIAgent[] agentList) {
		for(int i = 0; i < agentList.Length; i++) {
			SpawnUnit(agentList[i]);
			agentList[i].IssueCommand(AiCommand.AttackTarget, PlayerSystem.instance.thisUnit);
		}
	}

	void SpawnUnit(AIAgent agent, float delayTime = 1f, float effectDelayTime = 1.5f) {
		StartCoroutine(
			SpawnUnitsCoroutine(
				agent,
				delayTime,
				effectDelayTime
			)
		);
	}

	/// <summary>
	/// Plays the spawn effect at the unit's chest after delayTime, then activates the unit
	/// effectDelayTime later; with SpawnUnit's defaults of 1 s and 1.5 s, it appears 2.5 s after
	/// the call.
	/// </summary>
	IEnumerator SpawnUnitsCoroutine(AIAgent agent, float delayTime, float effectDelayTime) {
		yield return new WaitForSeconds(delayTime);
		EffectSystem.CreateEffect(EffectType.SpawnEffect, agent.thisUnit.attachPoints.chest.position, agent.transform.rotation);
		yield return new WaitForSeconds(effectDelayTime);
		agent.gameObject.SetActive(true);
	}

	IEnumerator DelayCallFunc(float delayTime, System.Action func) {
		yield return new WaitForSeconds(delayTime);
		func();
	}

	/// <summary>
	/// Works on the XZ plane: both points have y dropped, so the unit only yaws. Each frame it
	/// turns at most fixedDeltaTime × 720 degrees, for example 14.4° with a 0.02 s fixed step. It
	/// stops once the rotation equals the target under Unity's approximate Quaternion comparison.
	/// </summary>
	IEnumerator RotateToTarget(GameObject owner, Vector3 targetPos) {
		targetPos.y = 0;
		Vector3 direction = owner.transform.position;
		direction.y = 0;
		direction = targetPos - direction;
		Quaternion targetRot = Quaternion.LookRotation(direction);

		while (owner.transform.rotation != targetRot) {
			float turnRate = Time.fixedDeltaTime * 720.0f;
			
			owner.transform.rotation = Quaternion.RotateTowards(owner.transform.rotation, targetRot , turnRate);
			
			yield return null;
		}
	}
}
