/*
 * Plays music and sound effects by copying a template AudioSource onto a target GameObject, using
 * reflection over public fields and writable properties. BGMPlay schedules an intro and then a
 * loop on the DSP clock and keeps both in bgmAudios, which BGMFadeOut and BGMRestart act on.
 * Played sounds are destroyed by a coroutine once they stop. Keyed copies are also registered in
 * the target's AudioHelper hashtable, so the same key reuses the same component, and the entry is
 * removed when playback ends. The instance property finds the manager in the scene on first
 * access.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

public class AudioManager : MonoBehaviour
{
    public static AudioManager _instance;
    public AudioMixer masterMixer;
    public BGMAudioSource bgmAudios;

    private AudioManager() { }

    /// <summary>
    /// Finds and caches the first AudioManager in the scene on first use; returns null when none
    /// exists.
    /// </summary>
    private static AudioManager Instance() {
        if (_instance == null) {
            _instance = GameObject.FindObjectOfType<AudioManager>();
        }
        return _instance;
    }

    public static AudioManager instance
    {
        get
        {
            return Instance();
        }
    }
    public AudioSource[] BGMPlay(GameObject target, BGMAudioSource audio) {
        // A fade still running on the current sources ends now, so it cannot silence the new music.
        if (bgmAudios.intro != null) {
            DOTween.Kill(bgmAudios.intro, true);
            DOTween.Kill(bgmAudios.loop, true);
        }
        // The fixed keys mean repeated calls on the same target reuse the same two components.
        AudioSource intro = CopyComponent(audio.intro, target, "BGM_intro");
        AudioSource loop = CopyComponent(audio.loop, target, "BGM_loop");
        double introLength = (double)audio.intro.clip.length;
        // The 0.3 s lead gives the scheduler time before playback. With a 12 s intro the intro
        // plays from t+0.3 to t+12.3, and the loop starts at t+12.3.
        double dspTime = AudioSettings.dspTime + 0.3;
        intro.PlayScheduled(dspTime);
        // The intro is cut at the exact DSP time the loop begins, so the two do not overlap.
        intro.SetScheduledEndTime(dspTime + introLength);
        loop.PlayScheduled(dspTime + introLength);
        AudioSource[] result = new AudioSource[2] { intro, loop };
        bgmAudios.intro = intro;
        bgmAudios.loop = loop;
        return result;
    }
    public void BGMFadeOut(float time = 1f) {
        if (bgmAudios.intro != null) {
            // SetTarget ties each tween to its source so that DOTween.Kill can find it. OnComplete
            // stops the source and puts its volume back to 1, so the next play is not silent.
            DOTween.To(() => bgmAudios.intro.volume, x => bgmAudios.intro.volume = x, 0f, time).SetTarget(bgmAudios.intro).OnComplete(()=>
            {
                bgmAudios.intro.Stop();
                bgmAudios.intro.volume = 1f;
            });
            DOTween.To(() => bgmAudios.loop.volume, x => bgmAudios.loop.volume = x, 0f, time).SetTarget(bgmAudios.loop).OnComplete(()=>
            {
                bgmAudios.loop.Stop();
                bgmAudios.loop.volume = 1f;
            });
        }
    }
    public void BGMRestart() {
        if(bgmAudios.intro != null) {
            // Killing with complete set to true jumps any fade to its end and runs its OnComplete,
            // which stops the source and restores volume, before playback is rescheduled.
            DOTween.Kill(bgmAudios.intro, true);
            DOTween.Kill(bgmAudios.loop, true);
            double introLength = (double)bgmAudios.intro.clip.length;
            // Both sources restart from the current DSP time with no lead, unlike the 0.3 s lead
            // in BGMPlay.
            bgmAudios.intro.PlayScheduled(AudioSettings.dspTime);
            bgmAudios.loop.PlayScheduled(AudioSettings.dspTime + introLength);
        }
    }
    public AudioSource AudioPlay(GameObject target, AudioSource audio, string hashStr) {
        AudioSource sourceCopy = CopyComponent(audio, target, hashStr);
        sourceCopy.Play();
        StartCoroutine(AutoClose(sourceCopy, target, hashStr));
        return sourceCopy;
    }
    public AudioSource AudioPlay(GameObject target, AudioSource audio) {
        AudioSource sourceCopy = CopyComponent(audio,target);
        sourceCopy.Play();
        StartCoroutine(AutoClose(sourceCopy));
        return sourceCopy;
    }
    IEnumerator AutoClose(AudioSource audioSource) {
        // Polls once per frame and exits early if the source was destroyed elsewhere.
        while (audioSource) {
            if (!audioSource.isPlaying)
                break;
            yield return null;
        }
        if (audioSource)
            Destroy(audioSource);
    }
    IEnumerator AutoClose(AudioSource audioSource, GameObject target, string hashStr)
    {
        while (audioSource)
        {
            if (!audioSource.isPlaying)
                break;
            yield return null;
        }
        // The key is removed only when the target still exists, so a later play with the same key
        // creates and registers a new copy.
        if (target) {
            AudioHelper helper = target.GetComponent<AudioHelper>();
            if (helper && helper.hashtable.ContainsKey(hashStr)) {
                helper.hashtable.Remove(hashStr);
            }
        }
        if (audioSource)
            Destroy(audioSource);
    }
    T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        T copy = null;
        System.Type type = original.GetType();
        if (!copy)
        {
            copy = destination.AddComponent(type) as T;
        }
        // GetFields and GetProperties return public members only. Static fields are skipped, and
        // so are read-only properties and the four listed by name.
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            if (field.IsStatic) continue;
            field.SetValue(copy, field.GetValue(original));
        }
        PropertyInfo[] properties = type.GetProperties();
        foreach (PropertyInfo prop in properties)
        {
            if (!prop.CanWrite || prop.Name == "name" || prop.Name == "minVolume"
                || prop.Name == "maxVolume" || prop.Name == "rolloffFactor") continue;
            prop.SetValue(copy, prop.GetValue(original, null), null);
        }
        return copy;
    }
    T CopyComponent<T>(T original, GameObject destination, string hashStr) where T : Component
    {
        AudioHelper helper;

        T copy = null;
        helper = destination.GetComponent<AudioHelper>();
        if (helper == null)
        {
            helper = destination.AddComponent<AudioHelper>();
        }
        // A copy stored under the key is reused in place, so the template's settings overwrite the
        // existing component.
        if (helper.hashtable.ContainsKey(hashStr)) {
            copy = helper.hashtable[hashStr] as T;
        }
        System.Type type = original.GetType();
        if (!copy)
        {
            copy = destination.AddComponent(type) as T;
        }
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            if (field.IsStatic) continue;
            field.SetValue(copy, field.GetValue(original));
        }
        PropertyInfo[] properties = type.GetProperties();
        foreach (PropertyInfo prop in properties)
        {
            if (!prop.CanWrite || prop.Name == "name" || prop.Name == "minVolume"
                || prop.Name == "maxVolume" || prop.Name == "rolloffFactor") continue;
            prop.SetValue(copy, prop.GetValue(original, null), null);
        }
        // A new copy is registered under the key; an existing key is left as it is.
        if (!helper.hashtable.ContainsKey(hashStr)) {
            helper.hashtable.Add(hashStr, copy);
        }
        return copy;
    }

    public void SetMasterVolume(float vol) {
        // The mixer must expose parameters named "Master", "BGM" and "SFX"; the value goes to the
        // mixer unchanged.
        masterMixer.SetFloat("Master", vol);
    }

    public void SetBGMVolume(float vol) {
        masterMixer.SetFloat("BGM", vol);
    }
    public void SetSFXVolume(float vol) {
        masterMixer.SetFloat("SFX", vol);
    }
}
