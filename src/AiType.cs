/*
 * Behaviour kinds an AI unit can take, with Normal as zero.
 */
using UnityEngine;

public enum AiType
{
	Normal = 0,
	Wander,
	Suicide,
	ImaizumiKagerou
}
