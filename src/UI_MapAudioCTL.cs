/*
 * Plays a click sound from this object whenever one of its buttons is pressed. Start registers the
 * handler on the buttons in buttonList. AddButtonClickAudio lets other scripts, such as UI_Modal,
 * add more buttons later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MapAudioCTL : MonoBehaviour
{
    public UI_MenuAudioSources audioSources;


    private GameObject uiAudioObj;
    private AudioManager audioManager;
    public List<Button> buttonList = new List<Button>();

    // Start is called before the first frame update
    void Start()
    {
        uiAudioObj = this.gameObject;
        audioManager = AudioManager.instance;
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].onClick.AddListener(MainPanelButtonOnClick);
        }
    }

    private void MainPanelButtonOnClick()
    {
        audioManager.AudioPlay(uiAudioObj, audioSources.click, "UI_Click");
    }

    public void AddButtonClickAudio(Button[] btn)
    {
        for (int i = 0; i < btn.Length; i++)
        {
            // A button registered twice gets two listeners, so the sound plays once per
            // registration.
            btn[i].onClick.AddListener(MainPanelButtonOnClick);
        }
    }
}
