/*
 * Builds a Selector from five subtasks, added in the order shown: three skill checks, a Chase
 * given true, and last a ChangeCommand that switches the agent to Stay.
 */
using UnityEngine;

namespace BT
{
    /// <summary>
    /// Ai使用自爆技能追踪玩家，默认用于Ai初始召唤时使用
    /// </summary>
	public class SuicideAttackTarget : Selector 
	{
		public SuicideAttackTarget (AIAgent agent) :
		base (agent)
		{
			this.AddSubTask (new IsSkillChanneling (agent));
			this.AddSubTask (new UseConditionedSkill (agent));
			this.AddSubTask (new AnySkillChanneling (agent));
			this.AddSubTask (new Chase(agent, true));
			this.AddSubTask (new ChangeCommand (agent, AiCommand.Stay));
		}
	}
}
