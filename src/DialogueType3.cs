using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialogue UI of the third type: plays the SetDialogues pushed to it one after another, each line
/// on the left or right portrait (DialogueType3UIComponent) or on both sides at once
/// (DialogueType3UIBoth). A typed line stays lineStayTime seconds; the Action button moves on early.
/// </summary>
public class DialogueType3 : MonoBehaviour
{
    public static DialogueType3 Instance;

    public DialogueType3UIComponent left = new DialogueType3UIComponent();
    public DialogueType3UIComponent right = new DialogueType3UIComponent();
    public DialogueType3UIBoth both = new DialogueType3UIBoth();
    // Tint of the portrait that is not speaking.
    public Color darkColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float lineStayTime = 2f;

    // Set by Mission_Dialog: the instance id of its SetDialogue, whether that dialogue has begun
    // playing, and whether it has played to the end.
    [HideInInspector]
    public int mission_check_dialog_id;
    [HideInInspector]
    public bool mission_check_dialog_id_flag;
    [HideInInspector]
    public bool mission_check_dialog_complete_flag;

    private Queue<SetDialogue> queue = new Queue<SetDialogue>();
    private SetDialogue current;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// True when nothing is playing or waiting; also true in a scene without the dialogue UI.
    /// </summary>
    public static bool IsDialogueCompleted()
    {
        return Instance == null || (Instance.current == null && Instance.queue.Count == 0);
    }

    public void PushDialogue(SetDialogue dialogue)
    {
        queue.Enqueue(dialogue);
        if (current == null)
        {
            StartCoroutine(Play());
        }
    }

    IEnumerator Play()
    {
        while (queue.Count > 0)
        {
            current = queue.Dequeue();
            int id = current.GetInstanceID();
            if (id == mission_check_dialog_id)
            {
                mission_check_dialog_id_flag = true;
            }
            // SwitchPlayerSequence takes the controls from the player until its last line.
            bool switchPlayer = current.mode == DialogueType3Mode.SwitchPlayerSequence && PlayerSystem.instance != null;
            bool controlSaved = switchPlayer && PlayerSystem.instance.enableControl;
            if (switchPlayer)
            {
                PlayerSystem.instance.enableControl = false;
            }

            List<SetDialogue.Line> lines = current.NextLines();
            for (int i = 0; i < lines.Count; i++)
            {
                yield return StartCoroutine(PlayLine(lines[i]));
            }

            left.HideAll();
            right.HideAll();
            both.HideAll();
            if (switchPlayer && PlayerSystem.instance != null)
            {
                PlayerSystem.instance.enableControl = controlSaved;
            }
            if (mission_check_dialog_id_flag && id == mission_check_dialog_id)
            {
                mission_check_dialog_complete_flag = true;
            }
            current = null;
        }
    }

    IEnumerator PlayLine(SetDialogue.Line line)
    {
        float typingTime;
        if (line.both)
        {
            left.HideAll();
            right.HideAll();
            both.ShowAll();
            both.SetText(line.content, line.rightContent);
            typingTime = Mathf.Max(line.content.Length, line.rightContent.Length) * DialogueConfig.typeingSpeed;
        }
        else
        {
            both.HideAll();
            DialogueType3UIComponent speaker = line.isLeft ? left : right;
            DialogueType3UIComponent other = line.isLeft ? right : left;
            speaker.SetText(line.name, line.content);
            speaker.ShowAll();
            if (line.sprite != null && line.sprite.sprite != null)
            {
                speaker.SetImage(line.sprite, line.isLeft);
                speaker.ShowCharacter();
                speaker.DOHighlight();
            }
            else
            {
                speaker.HideCharacter();
            }
            other.UndoHighlight(darkColor);
            other.HideContent();
            other.HideName();
            typingTime = StringUtility.GetLengthWithoutRichText(line.content) * DialogueConfig.typeingSpeed;
        }

        yield return new WaitForSeconds(typingTime);
        float timer = 0;
        while (timer < lineStayTime && !ActionPressed())
        {
            timer += Time.deltaTime;
            yield return null;
        }
        // The press that ended this line must not also end the next one.
        yield return null;
    }

    bool ActionPressed()
    {
        return PlayerInputsManager.instance != null && PlayerInputsManager.instance.playerInputs.Action.WasPressed;
    }
}
