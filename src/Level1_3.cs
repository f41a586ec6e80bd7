/*
 * Drives another level through Mission events hooked up in Awake. Completions open or close magic
 * walls, one mission spawns an enemy group and enables a drop, and a survival mission spawns six
 * timed waves from its update event. A protection mission turns an invulnerable bystander into an
 * escort that later walks to a point and is removed. The eye-wall mission hands the player's
 * carried mission object to OpenEyeWall, which floats it to the wall, plays a suction effect,
 * lowers the wall and destroys the object. The final mission unlocks a character and tweens the
 * camera closer over two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level1_3 : MonoBehaviour {

	[Header("===任务光墙开关===")]
	public Mission mission1;
	public MagicWall magicWall1;
	public Mission mission2;
	public MagicWall magicWall2;
	public Mission mission3;
	public MagicWall magicWall3;
	public Mission mission4;
	public MagicWall magicWall4;
	public Mission mission5;

	[Header("===铃仙 发怪===")]
	public Mission missionSpawn1;
	public AIAgent[] waveSpawn1;
	public ItemDropEnableList dropListLevel1_3;

	[Header("===生存 多波发怪===")]
	public Mission missionSurvival1;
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
	/// Counts only frames where the survival mission raises its update event; each flag is cleared
	/// when its wave spawns, so no wave repeats.
	/// </summary>
	private float SpawnTimer = 0;
	private bool wave1Flag = true;
	private bool wave2Flag = true;
	private bool wave3Flag = true;
	private bool wave4Flag = true;
	private bool wave5Flag = true;
	private bool wave6Flag = true;

	[Header("===保护 开启trigger===")]
	public Mission missionProtect1;
	public AIAgent protectAgent;
	public GameObject[] TriggerList;

	[Header("=== 关闭眼墙 ===")]
	public Mission missionEye;
	public MagicWall magicWallEye;

	[Header("=== 最后神社处移动镜头 ===")]
	public Mission mission6;
	
	void Awake() {
		mission1.onMissionComplete += mission1Complete;
		mission2.onMissionComplete += mission2Complete;
		mission3.onMissionComplete += mission3Complete;
		mission4.onMissionComplete += mission4Complete;
		mission5.onMissionComplete += mission5Complete;
		mission6.onMissionComplete += mission6Complete;

		missionSpawn1.onMissionComplete += missionSpawn1Complete;

		missionSurvival1.onMissionUpdate += survival1Update;

		missionProtect1.onMissionStart += missionProtect1Start;
		missionProtect1.onMissionComplete += missionProtect1Complete;

		missionEye.onMissionComplete += missionEyeComplete;
	}

	void Start() {
		DisableUnitList(waveSpawn1);

		DisableUnitList(wave1);
		DisableUnitList(wave2);
		DisableUnitList(wave3);
		DisableUnitList(wave4);
		DisableUnitList(wave5);
		DisableUnitList(wave6);

		// The escort is kept INVULNERABLE, as CREEP, with its AIAgent disabled, until
		// missionProtect1Start switches all three.
		protectAgent.thisUnit.armorType = ArmorType.INVULNERABLE;
		protectAgent.thisUnit.unitForce = UnitForce.CREEP;
		protectAgent.enabled = false;
	}

	void mission1Complete() {
		magicWall1.Deactivate();
	}

	void mission2Complete() {
		magicWall2.Deactivate();
	}

	void mission3Complete() {
		magicWall3.Deactivate();
	}

	/// <summary>
	/// Mission four raises magicWall4, and mission five drops it again.
	/// </summary>
	void mission4Complete() {
		magicWall4.Activate();
	}

	void mission5Complete() {
		magicWall4.Deactivate();
	}

	void missionSpawn1Complete() {
		SpawnUnitList(waveSpawn1);
		dropListLevel1_3.REISEN_YUKKURI = true;
	}

	/// <summary>
	/// Makes the escort NORMAL and NEUTRAL, turns its AI back on and sets it to follow the player;
	/// the TriggerList objects are switched on only at this point.
	/// </summary>
	void missionProtect1Start() {
		protectAgent.thisUnit.armorType = ArmorType.NORMAL;
		protectAgent.thisUnit.unitForce = UnitForce.NEUTRAL;
		protectAgent.enabled = true;
		protectAgent.GetComponent<NPCNeutral>().followTarget = PlayerSystem.instance.thisUnit;

		for(int i = 0; i < TriggerList.Length; i++) {
			TriggerList[i].SetActive(true);
		}
	}

	/// <summary>
	/// Sets the escort back to INVULNERABLE, stops its following, and forces it toward (20, 0, 18);
	/// moveToSwitch then watches for its arrival.
	/// </summary>
	void missionProtect1Complete() {
		protectAgent.thisUnit.armorType = ArmorType.INVULNERABLE;
		protectAgent.GetComponent<NPCNeutral>().enabled = false;
		protectAgent.IssueCommand(AiCommand.ForcedMove, new Vector3(20, 0, 18));

		StartCoroutine(moveToSwitch());
	}

	void missionEyeComplete() {
		OpenEyeWall(magicWallEye, PlayerSystem.instance.missionObject);
		PlayerSystem.instance.missionObject = null;
	}

	/// <summary>
	/// Adds Reisen only once. Each DOTween.To call then tweens one CameraSystem value over 2 s
	/// through a getter and setter: offset height to 2.2, distance to 3 and ground angle to 8.
	/// </summary>
	void mission6Complete() {
		if (!PlayerData.allowCharacterList.Contains(CharacterType.REISEN)) PlayerData.allowCharacterList.Add(CharacterType.REISEN);
		
		DOTween.To(()=> CameraSystem.instance.cameraTargetOffset.y, x => CameraSystem.instance.cameraTargetOffset.y = x, 2.2f, 2f);
		DOTween.To(()=> CameraSystem.instance.distanceToTarget, x => CameraSystem.instance.distanceToTarget = x, 3f, 2f);
		DOTween.To(()=> CameraSystem.instance.angleWithGround, x => CameraSystem.instance.angleWithGround = x, 8f, 2f);
		UI_Controller.instance.uiReport.delayTime = 3;
	}

	/// <summary>
	/// With default times, waves spawn on the first update after 2, 7, 12, 18, 24 and 30 s of
	/// accumulated time, and a long frame may release several waves at once.
	/// </summary>
	void survival1Update() {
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

	IEnumerator moveToSwitch() {
		// Waits until the escort is within 2 units (squared distance 4) of (20, 0, 17). The
		// forced-move target (20, 0, 18) is 1 unit away, squared distance 1, so reaching it ends
		// the loop. Because y is included, the unit must also be near height 0.
		while((protectAgent.transform.position - new Vector3(20, 0 , 17)).sqrMagnitude > 4f) {
			yield return null;
		}
		yield return new WaitForSeconds(1);

		// After a 1 s pause, the AI is switched off and the spell animation plays. The effect
		// appears 0.5 s later, and the object is destroyed 0.2 s after that.
		protectAgent.enabled = false;
		protectAgent.thisAnimator.CrossFade("Spell1", 0.1f);
		yield return new WaitForSeconds(0.5f);
		EffectSystem.CreateEffect(EffectType.SwitchFX, protectAgent.transform.position, Quaternion.LookRotation(Vector3.up));
		yield return new WaitForSeconds(0.2f);
		Destroy(protectAgent.gameObject);
	}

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
	/// Yaw-only turn toward targetPos, at most fixedDeltaTime × 720 degrees per frame, ending when
	/// the rotation matches the target.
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

	/// <summary>
	/// key must have FollowTarget and ParticleSystem components, and it is set to hover 4 units
	/// above magicWallEye. The only caller also passes magicWallEye as eyeWall, so the follow
	/// target, the effect direction and the deactivated wall are the same object.
	/// </summary>
	void OpenEyeWall(MagicWall eyeWall, GameObject key) {
		FollowTarget followTarget = key.GetComponent<FollowTarget>();
		followTarget.targetTransform = magicWallEye.transform;
		followTarget.offset = new Vector3(0, 4, 0);
		StartCoroutine(OpenEyeWallCoroutine(eyeWall, key));
	}
	/// <summary>
	/// Timeline from the call: at 0.5 s a suction effect aimed from the key to the wall is attached
	/// to the key, at 2.5 s the wall is deactivated, at 4.5 s the key's particles stop, and at 6.5
	/// s the key is destroyed.
	/// </summary>
	IEnumerator OpenEyeWallCoroutine(MagicWall eyeWall, GameObject key) {
		yield return new WaitForSeconds(0.5f);
		Effect effect = EffectSystem.CreateEffect(EffectType.EyeWallSuck, key.transform.position, Quaternion.LookRotation(eyeWall.transform.position - key.transform.position)).GetComponent<Effect>();
		effect.attachToTarget = key.transform;
		yield return new WaitForSeconds(2f);
		magicWallEye.Deactivate();
		yield return new WaitForSeconds(2f);
		key.GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(2f);
		Destroy(key);
	}
}
