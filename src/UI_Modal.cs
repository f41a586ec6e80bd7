/*
 * Runs a reusable yes/no dialog. Modal fades it in, binds the given action to the yes button, and
 * disables each canvas in unableCanvas after saving its interactable flag. ExitModal, fired by
 * either button, fades the dialog out and then restores those flags. Modal, SetTitle and
 * SetContent return the same instance, so calls chain as in SaveButtonEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Modal : MonoBehaviour
{
    public delegate void AddBtnClickAudio(params Button[] btn);

    public Text title;
    public Text content;

    public Button yesButton;
    public Button noButton;
    public CanvasGroup cg;

    public UI_MenuAudioController uiAudioCtl;
    public UI_MapAudioCTL uiMapAudioCtl;

    public CanvasGroup[] unableCanvas;
    private bool[] interactableSaved;

    /// <summary>
    /// Uses the menu audio controller when one is assigned, and otherwise the map one.
    /// </summary>
    public AddBtnClickAudio addBtnClickAudio
    { 
        get 
        {
            if (uiAudioCtl != null)
            {
                return uiAudioCtl.AddButtonClickAudio;
            }
            else
            {
                return uiMapAudioCtl.AddButtonClickAudio;
            }
        } 
    }

    private void Awake()
    {
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;

        noButton.onClick.AddListener(ExitModal);
        addBtnClickAudio(new Button[] { noButton });
    }

    public UI_Modal Modal(UnityEngine.Events.UnityAction action)
    {
        cg.alpha = 0;
        cg.interactable = true;
        cg.blocksRaycasts = true;
        cg.DOFade(1, 0.3f);
        // Clearing the yes listeners drops the previous dialog's action and its click sound alike,
        // which is why the sound is added again next; RemoveAllListeners leaves listeners set in
        // the Inspector.
        yesButton.onClick.RemoveAllListeners();
        addBtnClickAudio(new Button[] { yesButton });
        yesButton.onClick.AddListener(ExitModal);
        yesButton.onClick.AddListener(action);
        // A fresh array sized to unableCanvas is made on each call, so ExitModal restores exactly
        // the states seen at the latest Modal call.
        interactableSaved = new bool[unableCanvas.Length];
        for (int i = 0; i < unableCanvas.Length; i++)
        {
            interactableSaved[i] = unableCanvas[i].interactable;
            unableCanvas[i].interactable = false;
        }
        return this;
    }

    public UI_Modal SetTitle(string text)
    {
        title.text = text;
        return this;
    }

    public UI_Modal SetContent(string text)
    {
        content.text = text;
        return this;
    }

    private void ExitModal()
    {
        // The dialog and the other canvases keep their current input state until the 0.3 s fade
        // completes.
        cg.DOFade(0, 0.3f).OnComplete(() =>
        {
            cg.interactable = false;
            cg.blocksRaycasts = false;
            for (int i = 0; i < unableCanvas.Length; i++)
            {
                unableCanvas[i].interactable = interactableSaved[i];
            }
        });
    }

    private void ResetAndLoadSaveData()
    {
        PlayerData.ResetSaveData();
        PlayerData.LoadSaveData();
    }

    public void SaveButtonEvent()
    {
        // The yes action resets the save data and then loads it again.
        Modal(ResetAndLoadSaveData).SetTitle("警  告").SetContent("销毁所有存档数据！");
    }
}
