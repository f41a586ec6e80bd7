/*
 * Plays UI audio through the shared AudioManager: Start plays the startBgm clip on uiAudioObj and
 * makes every button in buttonList play the same click source, tagged "UI_Click".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameAudioController : MonoBehaviour
{
    public GameObject uiAudioObj;
    public UI_GameAudioSources audioSources;
    public List<Button> buttonList = new List<Button>();
    AudioManager audioManager;
    void Start()
    {
        audioManager = AudioManager.instance;
        for(int i=0;i<buttonList.Count;i++)
            buttonList[i].onClick.AddListener(MainPanelButtonOnClick);
        audioManager.BGMPlay(uiAudioObj, StartBgmInstance.instance.startBgm);
    }
    void MainPanelButtonOnClick(){
        audioManager.AudioPlay(uiAudioObj, audioSources.click, "UI_Click");
    }
}
