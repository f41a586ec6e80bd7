/*
 * Armor kinds; NORMAL is pinned to 0 and INVULNERABLE to 1.
 */
using UnityEngine;

public enum ArmorType
{
	NORMAL = 0,
	INVULNERABLE = 1
}
