/*
 * Events sent to a unit, such as interruption, pause or damage.
 */
using UnityEngine;

public enum UnitEventType
{
	Interruption = 0,
	ForceStop,
	Pause,
	Unpause,
	Damaged
}
