using UnityEngine;

/// <summary>
/// Moves toward followTarget when far, and switches to attack-moving within attackMoveDistance.
/// </summary>
public class NPCNeutral : MonoBehaviour {
	// 跟随物体
	public Unit followTarget;
	AIAgent thisAgent;
	// 跟随距离
	public float attackMoveDistance = 5f;
	// Use this for initialization
	void Start ()
	{
		thisAgent = GetComponent<AIAgent>();
	}
	
	// Update is called once per frame
	void Update () {
		if (followTarget)
		{
			// 非零对象
			float sqrDis = UtilityFunctions.SqrDist2D(transform.position, followTarget.transform.position);
			// Compared squared to avoid a square root; at the default 5 the threshold is 25.
			if (sqrDis > attackMoveDistance * attackMoveDistance)
			{
				// 跟随 // 游戏对象
				thisAgent.IssueCommand(AiCommand.Follow, followTarget);
			}
			else if (sqrDis > 1)
			{
				thisAgent.IssueCommand(AiCommand.AttackMove, followTarget.transform.position);
			}
		}
	}
}
