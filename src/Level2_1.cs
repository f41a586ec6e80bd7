/*
 * When mission one starts, sends one agent along one of two waypoint routes chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level2_1 : MonoBehaviour {
	public Mission mission1;

	public AIAgent agent;
	public List<Transform> wayPointTransformList1;
	public List<Transform> wayPointTransformList2;

	void Awake() {
		mission1.onMissionStart += mission1Start;
	}

	void mission1Start() {
		List<Vector3> positionList = new List<Vector3>();

		// 随机选择
		if(Random.Range(0f, 1f) > 0.2f) {
			for(int i = 0; i < wayPointTransformList1.Count; i++) {
				positionList.Add(wayPointTransformList1[i].position);
			}
		} else {
			for(int i = 0; i < wayPointTransformList2.Count; i++) {
				positionList.Add(wayPointTransformList2[i].position);
			}
		}
		
		agent.IssueCommand(AiCommand.ForceMoveAlongPath, positionList);
	}
}
