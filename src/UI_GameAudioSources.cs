/*
 * Holds the click AudioSource that UI_GameAudioController plays for button presses.
 */
using UnityEngine;

public class UI_GameAudioSources : MonoBehaviour
{
    public AudioSource click;
}
