/*
 * Bit flags for unit status effects; Stop and InDOT share Negative's bit, Immobile shares
 * Freeze's, and Mobile shares InterruptivePush's.
 */
using System;
using UnityEngine;

[Flags]
public enum UnitStatusAttrib : uint
{
	Positive = 0x0u,
	Negative = 0x1u,
	Suicide = 0x2u,
	Stun = 0x4u,
	Slow = 0x8u,
	Dot = 0x10u,
	Freeze = 0x20u,
	InterruptivePush = 0x40u,
	Push = 0x80u,
	Poison = 0x100u,
	Crazy = 0x200u,
	Stop = Negative,
	Immobile = Freeze,
	Mobile = InterruptivePush,
	InDOT = Negative
}
