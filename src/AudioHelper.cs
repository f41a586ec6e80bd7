/*
 * Maps sound keys to reusable AudioSource copies on one GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioHelper : MonoBehaviour
{
    public Hashtable hashtable = new Hashtable();
}
