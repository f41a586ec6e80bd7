/*
 * Gives every button in buttonList, and any button later passed to AddButtonClickAudio, a click
 * sound played from uiAudioObj. In Start it also begins the menu background music on that same
 * object. UI_Modal reaches the registration method through its addBtnClickAudio property.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MenuAudioController : MonoBehaviour
{
    public GameObject uiAudioObj;
    public UI_MenuAudioSources audioSources;

    private AudioManager audioManager;
    public List<Button> buttonList = new List<Button>();

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].onClick.AddListener(MainPanelButtonOnClick);
        }
        audioManager.BGMPlay(uiAudioObj, audioSources.bgm);
    }

    private void MainPanelButtonOnClick()
    {
        audioManager.AudioPlay(uiAudioObj, audioSources.click, "UI_Click");
    }

    public void AddButtonClickAudio(Button[] btn)
    {
        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].onClick.AddListener(MainPanelButtonOnClick);
        }
    }
}
