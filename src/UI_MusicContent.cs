/*
 * Holds one music room row: its index, button and text fields, all filled in by UI_MusicRoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MusicContent : MonoBehaviour
{
    public int id;
    public Button button;
    public Text title;
    public Text aritist;
    public Text origin;
    public Text desc;
}
