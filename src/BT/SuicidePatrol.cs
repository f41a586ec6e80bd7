/*
 * Uses the same first four subtasks as SuicideAttackTarget, in the same order, but ends with
 * PatrolAlongPath instead of a command change.
 */
using UnityEngine;

namespace BT
{
    /// <summary>
    /// 自爆型敌人巡逻行为
    /// </summary>
	public class SuicidePatrol : Selector 
	{
		public SuicidePatrol (AIAgent agent) :
		base (agent)
		{
			this.AddSubTask (new IsSkillChanneling (agent));
			this.AddSubTask (new UseConditionedSkill (agent));
			this.AddSubTask (new AnySkillChanneling (agent));
			this.AddSubTask (new Chase(agent, true));
			this.AddSubTask (new PatrolAlongPath (agent));
		}
	}
}
