using System.Collections;
using UnityEngine;

/// <summary>
/// Pushes its SetDialogue to DialogueType3 when triggerType says: the player comes within
/// triggerDistance (0 keeps it shut), enters this trigger collider, the mission on this object is
/// done (SendDialogueDelayed, after delay seconds), the player dies while this object's mission
/// runs, targetUnit dies, or the player presses Action within triggerDistance (again each time).
/// The others play once.
/// </summary>
public class DialogueTrigger : MonoBehaviour
{
    public DialogueTriggerType triggerType = DialogueTriggerType.Distance;
    public SetDialogue dialogue;
    public float triggerDistance;
    public float delay;
    public Unit targetUnit;

    private bool sent;
    private bool isWaitingForPush;
    private bool noticeShown;

    /// <summary>
    /// True from SendDialogueDelayed until the dialogue is pushed, so the mission waits for it.
    /// </summary>
    public bool IsWaitingForPush
    {
        get { return isWaitingForPush; }
    }

    void Awake()
    {
        if (dialogue == null)
        {
            dialogue = GetComponent<SetDialogue>();
        }
    }

    void Update()
    {
        switch (triggerType)
        {
            case DialogueTriggerType.Distance:
                if (!sent && PlayerInRange())
                {
                    SendDialogue();
                }
                break;
            case DialogueTriggerType.OnPlayerDeath:
                // A mission's death listener is enabled only while that mission runs.
                PlayerDeathListener listener = GetComponent<PlayerDeathListener>();
                if (!sent && PlayerSystem.instance != null && PlayerSystem.instance.thisUnit.GetCurrUnitState() == UnitState.DEATH
                    && (listener == null || listener.enabled))
                {
                    SendDialogue();
                }
                break;
            case DialogueTriggerType.OnUnitDeath:
                // A unit already destroyed counts as dead: (object) compares the reference, == the
                // destroyed state.
                if (!sent && (object)targetUnit != null && (targetUnit == null || !targetUnit.isAlive))
                {
                    SendDialogue();
                }
                break;
            case DialogueTriggerType.NPCInteraction:
                bool canTalk = PlayerInRange() && PlayerSystem.instance.enableControl && DialogueType3.IsDialogueCompleted();
                if (canTalk)
                {
                    UI_PickUpNotice.PressKeyToDo(true, transform, "对话");
                    noticeShown = true;
                    if (PlayerInputsManager.instance.playerInputs.Action.WasPressed)
                    {
                        SendDialogue();
                    }
                }
                else if (noticeShown)
                {
                    UI_PickUpNotice.PressKeyToDo(false);
                    noticeShown = false;
                }
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (triggerType == DialogueTriggerType.Trigger && !sent && other.GetComponentInParent<PlayerSystem>() != null)
        {
            SendDialogue();
        }
    }

    /// <summary>
    /// Called by the mission on this object every frame its condition holds; only the first call of
    /// a Mission trigger counts.
    /// </summary>
    public void SendDialogueDelayed()
    {
        if (triggerType == DialogueTriggerType.Mission && !sent && !isWaitingForPush)
        {
            isWaitingForPush = true;
            StartCoroutine(PushAfterDelay());
        }
    }

    IEnumerator PushAfterDelay()
    {
        yield return new WaitForSeconds(delay);
        SendDialogue();
        isWaitingForPush = false;
    }

    void SendDialogue()
    {
        sent = true;
        if (dialogue != null && DialogueType3.Instance != null)
        {
            DialogueType3.Instance.PushDialogue(dialogue);
        }
    }

    bool PlayerInRange()
    {
        if (PlayerSystem.instance == null)
        {
            return false;
        }
        return (PlayerSystem.instance.transform.position - transform.position).sqrMagnitude < triggerDistance * triggerDistance;
    }
}
