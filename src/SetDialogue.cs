using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dialogue's content: its lines and how DialogueType3 plays them (mode).
/// </summary>
public class SetDialogue : MonoBehaviour
{
    [Serializable]
    public class Line
    {
        public string name = string.Empty;
        public string content = string.Empty;
        public DialogueSprite sprite;
        public bool isLeft = true;
        // Both sides speak at once: content on the left, rightContent on the right.
        public bool both;
        public string rightContent = string.Empty;
    }

    public DialogueType3Mode mode = DialogueType3Mode.BasicSequence;
    public List<Line> lines = new List<Line>();

    private int npcLine;

    /// <summary>
    /// The lines one playing shows: all of them for the sequences, one at random for RandomSingle,
    /// and the next one in turn (looping) for NPCInteraction, so each talk says the next thing.
    /// </summary>
    public List<Line> NextLines()
    {
        if (lines.Count == 0)
        {
            return new List<Line>();
        }
        switch (mode)
        {
            case DialogueType3Mode.RandomSingle:
                return new List<Line> { lines[UnityEngine.Random.Range(0, lines.Count)] };
            case DialogueType3Mode.NPCInteraction:
                Line line = lines[npcLine % lines.Count];
                npcLine++;
                return new List<Line> { line };
            default:
                return new List<Line>(lines);
        }
    }
}
