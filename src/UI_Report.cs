using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// End-of-level report. Once the MissionSystem is won or lost it waits delayTime (levels lengthen
/// it for their closing scenes), shows the clear or the fail result, then fades to black and loads
/// the menu, the first scene of the build, which opens where PlayerData.menuInitState says.
/// </summary>
public class UI_Report : MonoBehaviour
{
    public float delayTime = 1f;
    public float showTime = 3f;
    public GameObject clearObj;
    public GameObject failObj;

    private CanvasGroup thisCanvasGroup;
    private bool reported;

    void Awake()
    {
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
    }

    void Update()
    {
        MissionSystem missionSystem = MissionSystem.instance();
        if (!reported && missionSystem != null && (missionSystem.gameState == GameState.WIN || missionSystem.gameState == GameState.LOSE))
        {
            reported = true;
            StartCoroutine(Report(missionSystem.gameState == GameState.WIN));
        }
    }

    IEnumerator Report(bool win)
    {
        yield return new WaitForSeconds(delayTime);
        clearObj.SetActive(win);
        failObj.SetActive(!win);
        thisCanvasGroup.DOFade(1, 0.5f);
        yield return new WaitForSeconds(showTime);
        UI_Controller.instance.uiBlackMask.ShowUI(1f);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(0);
    }
}
