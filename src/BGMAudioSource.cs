/*
 * Serializable pair of intro and loop sources forming one track.
 */
using UnityEngine;

[System.Serializable]
public class BGMAudioSource
{
    public AudioSource intro;
    public AudioSource loop;
}
