/*
 * Groups the menu click sound and background track that the audio controllers and the music room
 * play.
 */
using UnityEngine;

public class UI_MenuAudioSources : MonoBehaviour    // 加入所有菜單中的聲音
{
    public AudioSource click;
    public BGMAudioSource bgm;
}
