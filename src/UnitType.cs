/*
 * Unit kinds: static, AI-controlled or player, with STATIC at zero.
 */
using UnityEngine;

public enum UnitType
{
	STATIC = 0,
	AI = 1,
	PLAYER
}
