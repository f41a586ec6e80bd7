/*
 * Selects which speed a multiplier applies to: movement or attack.
 */
using UnityEngine;

public enum SpeedMultiplier
{
	MoveSpeed = 0,
	AttackSpeed
}
