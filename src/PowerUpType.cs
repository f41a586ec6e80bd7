/*
 * Pickup kinds; the character YUKKURI entries run from 8 to 16, and count is 17.
 */
using UnityEngine;

public enum PowerUpType
{
    BOMB,
    PIECE,
    COLLECTION,
    KEY,
    POWER_FULL,
    POWER_MID,
    POWER_SMALL,
    POINT,

    REIMU_YUKKURI,
    MARISA_YUKKURI,
    TENSHI_YUKKURI,
    BYAKUREN_YUKKURI,
    CIRNO_YUKKURI,
    REISEN_YUKKURI,
    REMILIA_YUKKURI,
    MYSTIA_YUKKURI,
    UTSUHO_YUKKURI,
    count
}
