/*
 * Animation states for AI units; count equals 10, the number of states.
 */
using UnityEngine;

public enum AiAnimState
{
    Idle = 0,
    Walk,
    Attack1,
    Attack2,
    Attack3,
    Hit,
    Stunned,
    Spell1,
    Spell2,
    Spell3,

    count
}
