/*
 * Shows a loading overlay whose label cycles trailing dots and, once shown, loads the next scene
 * asynchronously. Awake hides the canvas group and disables the Animator until ShowUI is called.
 * ShowUI plays the Show state, makes the panel block input and starts the load coroutine. The
 * coroutine reloads the current scene or loads levelToLoad, depending on loadThisLevel. When the
 * load finishes, it reapplies the saved effects volume.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_LoadingScreenPanel : MonoBehaviour
{
    public string levelToLoad = string.Empty;
    public bool loadThisLevel;
    public int nowSelectedLevel;
    private Animator thisAnimator;
    private CanvasGroup thisCanvasGroup;
    private int hashShow;
    private int hashHide;

    [Header("=== 少女祈祷中后面的点动画 ===")]
    public Text text;
    private int textCount = 0;
    private float textTimer = 0;
    public  float textChangeTime = 0.3f;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        thisAnimator.enabled = false;

        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
    }

    void Update()
    {
        // The timer restarts at zero instead of subtracting textChangeTime, so any overshoot is
        // dropped and each step lasts at least textChangeTime; with 0.3 the count reaches 2 about
        // 0.6 s after enabling.
        textTimer += Time.deltaTime;
        if (textTimer > textChangeTime)
        {
            textTimer = 0;
            textCount++;
        }
        // The count modulo 4 picks zero to three dots, so the label cycles endlessly; textCount 6
        // gives 6 % 4 = 2 dots.
        switch (textCount % 4)
        {
            case 0:
                text.text = "少女祈祷中";
                break;
            case 1:
                text.text = "少女祈祷中.";
                break;
            case 2:
                text.text = "少女祈祷中..";
                break;
            case 3:
                text.text = "少女祈祷中...";
                break;
        }
    }

    public void ShowUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashShow);

        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;

        // The scene name is passed by value here, so changing levelToLoad after ShowUI does not
        // affect this load.
        StartCoroutine(DisplayLoadingScreen(levelToLoad));
    }
    public void HideUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashHide);

        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
    }

    IEnumerator DisplayLoadingScreen(string levelToLoad)
    {
        // WaitForSeconds uses scaled time, so this delay stretches when Time.timeScale is lowered.
        yield return new WaitForSeconds(1f);
        AsyncOperation async;
        if (loadThisLevel)
        {
            // Reloads the currently active scene by its build index.
            async = SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            async = SceneManager.LoadSceneAsync(levelToLoad);
        }

        // Polls once per frame until the load reports done, and only then sets the effects volume
        // from PlayerData.sfxVolume as converted by UI_ConfigPanel.VolumeChange.
        while (!async.isDone)
        {
            yield return null;
        }
        AudioManager.instance.SetSFXVolume(UI_ConfigPanel.VolumeChange(PlayerData.sfxVolume));
    }
}
