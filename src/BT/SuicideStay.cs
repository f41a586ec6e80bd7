/*
 * Like SuicidePatrol, except that Chase is given false and Idle is the last subtask.
 */
using UnityEngine;

namespace BT
{
	public class SuicideStay : Selector 
	{
		public SuicideStay (AIAgent agent) :
		base (agent)
		{
			AddSubTask (new IsSkillChanneling (agent));
			AddSubTask (new UseConditionedSkill (agent));
			AddSubTask (new AnySkillChanneling (agent));
			AddSubTask (new Chase(agent, false));
			AddSubTask (new Idle (agent));
		}
	}
}
