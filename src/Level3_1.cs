/*
 * Runs a level's mission script: Awake wires handlers to four Missions, Start hides all spawnable
 * units, and each handler opens or closes walls or spawns enemies. Mission two raises an ambush
 * wall and spawns four waves from its update event, and mission three's completion drops that wall
 * again. Mission four uses the player's carried mission object to open the eye wall and then
 * clears that reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level3_1 : MonoBehaviour {
	[Header("===杀3个怪物后,关闭光墙===")]
	public Mission mission1;
	public MagicWall magicWall1;
	public SetDialogue magicWallNotice;

	[Header("===遭到伏击,打开光墙,刷怪===")]
	public Mission mission2;
	public MagicWall magicWall2;
	public AIAgent[] mission2Wave1;
	public AIAgent[] mission2Wave2;
	public AIAgent[] mission2Wave3;
	public AIAgent[] mission2Wave4;
	public float wave1Time = 5;
	public float wave2Time = 25;
	public float wave3Time = 50;
	public float wave4Time = 70;
	/// <summary>
	/// Seconds of mission-two update calls so far; each wave flag is cleared when its wave spawns,
	/// so each wave fires only once.
	/// </summary>
	private float mission2Timer = 0; 
	private bool mission2Wave1Flag = true;
	private bool mission2Wave2Flag = true;
	private bool mission2Wave3Flag = true;
	private bool mission2Wave4Flag = true;

	[Header("===刷出影狼,消灭后,关闭光墙,掉落钥匙===")]
	public Mission mission3;
	public AIAgent mission3Agent;

	[Header("===关闭眼墙===")]
	public Mission mission4;
	public MagicWall magicWal4;

	void Awake() {
		mission1.onMissionComplete += mission1Complete;

		mission2.onMissionStart += mission2Start;
		mission2.onMissionUpdate += mission2Update;

		mission3.onMissionStart += mission3Start;
		mission3.onMissionComplete += mission3Complete;

		mission4.onMissionComplete += mission4Complete;
	}

	void Start () {
		DisableUnitList(mission2Wave1);
		DisableUnitList(mission2Wave2);
		DisableUnitList(mission2Wave3);
		DisableUnitList(mission2Wave4);

		mission3Agent.gameObject.SetActive(false);
	}

	// === Mission Functions ===
	void mission1Complete() {
		magicWall1.Deactivate();
		magicWallNotice.gameObject.SetActive(false);
	}

	void mission2Start() {
		magicWall2.Activate();
	}

	void mission3Start() {
		// With a five-second delay, the spawn effect plays at 5 s and the agent is activated 1.5 s
		// later, at 6.5 s after the mission starts; the attack order is issued while it is still
		// inactive.
		SpawnUnit(mission3Agent, 5f);
		mission3Agent.IssueCommand(AiCommand.AttackTarget, PlayerSystem.instance.thisUnit);
	}

	/// <summary>
	/// Default times give waves at 5, 25, 50 and 70 s; a frame that pushes the timer across two
	/// thresholds spawns both waves in that call.
	/// </summary>
	void mission2Update() {
		mission2Timer += Time.deltaTime;

		if(mission2Timer > wave1Time && mission2Wave1Flag) {
			mission2Wave1Flag = false;
			SpawnUnitList(mission2Wave1);
		}
		if(mission2Timer > wave2Time && mission2Wave2Flag) {
			mission2Wave2Flag = false;
			SpawnUnitList(mission2Wave2);
		}
		if(mission2Timer > wave3Time && mission2Wave3Flag) {
			mission2Wave3Flag = false;
			SpawnUnitList(mission2Wave3);
		}
		if(mission2Timer > wave4Time && mission2Wave4Flag) {
			mission2Wave4Flag = false;
			SpawnUnitList(mission2Wave4);
		}
	}

	void mission3Complete() {
		magicWall2.Deactivate();
	}

	void mission4Complete() {
		OpenEyeWall(magicWal4, PlayerSystem.instance.missionObject);
		PlayerSystem.instance.missionObject = null;
	}

	// === Function ===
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

	/// <summary>
	/// Default delay here is 0, so roughly only effectDelayTime (1.5 s) separates the call from the
	/// unit appearing.
	/// </summary>
	void SpawnUnit(AIAgent agent, float delayTime = 0f, float effectDelayTime = 1.5f) {
		StartCoroutine(
			SpawnUnitsCoroutine(
				agent,
				delayTime,
				effectDelayTime
			)
		);
	}

	IEnumerator SpawnUnitsCoroutine(AIAgent agent, float delayTime, float effectDelayTime) {
		yield return new WaitForSeconds(delayTime);
		EffectSystem.CreateEffect(EffectType.SpawnEffect, agent.thisUnit.attachPoints.chest.position, agent.transform.rotation);
		yield return new WaitForSeconds(effectDelayTime);
		agent.gameObject.SetActive(true);
	}

	/// <summary>
	/// key needs FollowTarget and ParticleSystem components. It is set to hover 4 units above
	/// magicWal4, which is also the wall the only caller passes.
	/// </summary>
	void OpenEyeWall(MagicWall eyeWall, GameObject key) {
		FollowTarget followTarget = key.GetComponent<FollowTarget>();
		followTarget.targetTransform = magicWal4.transform;
		followTarget.offset = new Vector3(0, 4, 0);
		StartCoroutine(OpenEyeWallCoroutine(eyeWall, key));
	}
	/// <summary>
	/// From the call: the effect is attached at 0.5 s, the wall goes down at 2.5 s, the particles
	/// stop at 4.5 s, and the key is destroyed at 6.5 s.
	/// </summary>
	IEnumerator OpenEyeWallCoroutine(MagicWall eyeWall, GameObject key) {
		yield return new WaitForSeconds(0.5f);
		Effect effect = EffectSystem.CreateEffect(EffectType.EyeWallSuck, key.transform.position, Quaternion.LookRotation(eyeWall.transform.position - key.transform.position)).GetComponent<Effect>();
		effect.attachToTarget = key.transform;
		yield return new WaitForSeconds(2f);
		magicWal4.Deactivate();
		yield return new WaitForSeconds(2f);
		key.GetComponent<ParticleSystem>().Stop();
		yield return new WaitForSeconds(2f);
		Destroy(key);
	}
}
