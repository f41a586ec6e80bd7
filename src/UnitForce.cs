/*
 * Sides a unit can belong to: creep, player or neutral.
 */
using UnityEngine;

public enum UnitForce
{
	CREEP = 0,
	PLAYER,
	NEUTRAL
}
