/*
 * Playable characters with REIMU at zero; count is 9, the character total.
 */
using UnityEngine;
public enum CharacterType
{
    //Change less!
    REIMU = 0,
    MARISA,
    TENSHI,
    BYAKUREN,
    CIRNO,
    REMILIA,
    MYSTIA,
    REISEN,
    UTSUHO,

    count
}
