/*
 * Dialogue kinds One to Three, plus the play modes for type Three.
 */
using UnityEngine;

public enum DialogueType
{
    One,
    Two,
    Three
}

public enum DialogueType3Mode
{
    BasicSequence,
    SwitchPlayerSequence,
    RandomSingle,
    NPCInteraction
}
