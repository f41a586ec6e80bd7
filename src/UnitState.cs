/*
 * Life state of a unit: alive, dead or paused.
 */
using UnityEngine;

public enum UnitState
{
	ALIVE,
	DEATH,
	PAUSE
}
