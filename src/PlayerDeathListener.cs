/*
 * Once activated, waits for the player unit to reach the death state, fires onDeath once, then
 * polls until the dialogue finishes and ends the mission as a loss. Awake disables the component,
 * so Activate must be called. The character is read only once, in Awake, so without one Update
 * does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerDeathListener : MonoBehaviour
{
	private PlayerSystem playerSys;
	private CharacterSystem character;
	private bool hasFired;

	public UnityEvent onDeath;

	private void Awake() 
	{
		playerSys = PlayerSystem.instance;
		if (playerSys != null)
		{
			character = playerSys.GetCurrCharacter();
		}
		enabled = false;
	}

	private void Update() 
	{
		if (character != null)
		{
			// hasFired splits the work into two phases: the first dead frame fires the event, and
			// later frames wait on the dialogue.
			if (!hasFired)
			{
				if (playerSys.GetComponent<Unit>().GetCurrUnitState() == UnitState.DEATH)
				{
					hasFired = true;
					Debug.Log("Died in Mission " + gameObject.name);
                    if (onDeath != null && onDeath.GetPersistentEventCount() > 0)
                    {
                        onDeath.Invoke();
                    }
				}
			}
			// dialogue
			else 
			{
				if (DialogueType3.IsDialogueCompleted())
				{
					Debug.Log("Game over");
					MissionSystem.instance().GameOver();
					MissionSystem.instance().SwitchGameState(GameState.LOSE);
					// Stops further Updates and leaves hasFired set, so the event can't fire
					// again.
					Disable();
				}
			}
		}
	}

	public void Activate()
	{
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
		hasFired = true;
	}


}
