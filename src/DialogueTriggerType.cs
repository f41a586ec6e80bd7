/*
 * Conditions that can start a dialogue, from distance to NPC interaction.
 */
using UnityEngine;

public enum DialogueTriggerType
{
    Distance,
    Trigger,
    Mission,
    OnPlayerDeath,
    OnUnitDeath,
    NPCInteraction
}
