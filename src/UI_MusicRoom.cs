/*
 * Builds and runs the music room as a paged list of tracks. Start clones template once per
 * musicList entry, fills in its texts, binds a play handler to its index and collects it in
 * musicContentList. It then creates one numbered page button per page and shows page 1. SetPage
 * shows only that page's rows, and SetNavigation relinks the first page button and the last
 * visible row. Playing a track highlights its row and records playingIndex; Back returns to the
 * main menu and, if a track was chosen, restores the menu music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_MusicRoom : MonoBehaviour
{
    [System.Serializable]
    public struct Music
    {
        public string title;
        public string aritist;
        public string origin;
        public string desc;
        public BGMAudioSource audio;
    }
    public GameObject template;
    public Transform content;

    public GameObject pageIndexTemplate;
    public Transform pageTransform;

    public GameObject audioObj;
    public UI_MenuAudioSources audioSources;

    private AudioManager audioManager;

    private Animator thisAnimator;
    private CanvasGroup thisCanvasGroup;
    private int hashShow, hashHide;

    [Header("=== 其他UI连接 ===")]
    public UI_MainPanel mainPanel;
    public UI_GameLogo gameLogo;
    public UI_ExtraElements extraElements;

    [Header("=== MusicRoom设置 ===")]
    public List<Music> musicList = new List<Music>();//音乐列表
    public List<UI_MusicContent> musicContentList = new List<UI_MusicContent>();

    /// <summary>
    /// -1 means no track has been chosen here; otherwise it indexes both musicList and the rows
    /// Start adds, one per musicList entry.
    /// </summary>
    public int playingIndex = -1;

    public int nowPage = 1;

    public int maxPage
    {
        get
        {
            // Rounds up so a partial last page counts: 12 rows with pageStep 5 give 2.4, hence 3
            // pages; no rows give 0.
            return (int)Mathf.Ceil((float)musicContentList.Count/(float)pageStep);
        }
    }
    public int pageStep = 5;
    public List<Button> pageList = new List<Button>();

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

    void Start()
    {
        audioManager = AudioManager.instance;
        if (musicList.Count > 0)
        {
            for (int i = 0; i < musicList.Count; i++)
            {
                //音乐实例化
                GameObject item = Instantiate(template);
                item.transform.SetParent(content);
                UI_MusicContent mc = item.GetComponent<UI_MusicContent>();
                mc.id = i;
                mc.title.text = musicList[i].title;
                mc.aritist.text = musicList[i].aritist;
                mc.origin.text = musicList[i].origin;
                mc.desc.text = musicList[i].desc;
                // Even rows get a fully transparent normal colour while odd rows keep the
                // template's colour.
                if (i % 2 == 0)
                {
                    ColorBlock colors = mc.button.colors;
                    colors.normalColor = new Color(62f/255f, 62f / 255f, 62f / 255f, 0f);
                    mc.button.colors = colors;
                }
                // PlayMusic receives the clip and index by value, so each row keeps its own track.
                mc.button.onClick.AddListener(PlayMusic(musicList[i].audio, i));
                // Every row starts hidden; SetPage(1) below reveals the first page.
                item.SetActive(false);
                musicContentList.Add(mc);
            }
        }
        for (int j = 0; j < maxPage; j++)
        {
            // Page numbers are 1-based because SetPage computes its range from page - 1.
            int pageNum = j + 1;
            GameObject pageIndex = Instantiate(pageIndexTemplate);
            pageIndex.transform.SetParent(pageTransform);
            pageIndex.GetComponentInChildren<Text>().text = pageNum.ToString();
            pageIndex.SetActive(true);
            pageIndex.GetComponent<Button>().onClick.AddListener(PageClick(pageNum));
            pageList.Add(pageIndex.GetComponent<Button>());
        }
        SetPage(1);
    }
    /// <summary>
    /// 切换页码
    /// </summary>
    /// <param name="page"></param>
    private void SetPage(int page)
    {
        nowPage = page;
        // Shows rows from (page - 1) * pageStep up to but not including page * pageStep, cut at
        // the row count: with 12 rows and pageStep 5, page 2 shows rows 5 to 9 and page 3 shows
        // rows 10 and 11.
        int begin = (page - 1) * pageStep;
        int end = page * pageStep;
        if (musicContentList.Count < page * pageStep)
        {
            end = musicContentList.Count;
        }
        // All rows are hidden first so rows from the previous page disappear.
        for (int i = 0; i < musicContentList.Count; i++)
        {
            musicContentList[i].gameObject.SetActive(false);
        }
        for (; begin < end; begin++)
        {
            musicContentList[begin].gameObject.SetActive(true);
        }
        SetNavigation();
    }

    private void SetNavigation()
    {
        // maxIndex is the last row shown on the current page, worked out as in SetPage: page 3 of
        // 12 rows gives 11.
        int maxIndex = nowPage * pageStep - 1;
        if (musicContentList.Count < nowPage * pageStep)
        {
            maxIndex = musicContentList.Count - 1;
        }

        Navigation JumpBtnCustomNavigation = new Navigation();   //New Navigation
        JumpBtnCustomNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;

        //Defining navigation behaviors
        if(maxPage > 1)
        { JumpBtnCustomNavigation.selectOnRight = pageList[1]; }
        // Up from the first page button goes to the last visible row, and Down from that row comes
        // back to it; Right reaches the second page button only when there is more than one page.
        JumpBtnCustomNavigation.selectOnUp = musicContentList[maxIndex].button;
        //Applying to jump button

        pageList[0].navigation = JumpBtnCustomNavigation;

        Navigation musicCustomNavigation = new Navigation();   //New Navigation
        musicCustomNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
        musicCustomNavigation.selectOnDown = pageList[0];
        // Only the last visible row gets explicit navigation here. It links up to the row before
        // it unless the final page holds a single row, because that earlier row would be on the
        // previous page: with 11 rows and pageStep 5, page 3 shows only row 10, and 11 % 5 = 1
        // skips the link.
        if (nowPage != maxPage || (nowPage == maxPage && musicContentList.Count % pageStep != 1))
        {
            musicCustomNavigation.selectOnUp = musicContentList[maxIndex - 1].button;
        }
        musicContentList[maxIndex].button.navigation = musicCustomNavigation;
    }

    /// <summary>
    /// 切換歌曲
    /// </summary>
    /// <param name="music"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private UnityEngine.Events.UnityAction PlayMusic(BGMAudioSource music, int index)
    {
        return () =>
        {
            // The old row is reset before the new one is highlighted, so at most one row shows the
            // highlight colour; the range check skips this on the first play, while playingIndex
            // is -1.
            if (playingIndex >= 0 && playingIndex < musicList.Count)
            {
                musicContentList[playingIndex].title.color = new Color(1, 1, 1);
                musicContentList[playingIndex].aritist.color = new Color(1, 1, 1);
                musicContentList[playingIndex].origin.color = new Color(1, 1, 1);
                musicContentList[playingIndex].desc.color = new Color(1, 1, 1);
            }

            audioManager.BGMPlay(audioObj, music);

            playingIndex = index;
            musicContentList[index].title.color = new Color(1, 196f / 255f, 39f / 255f);
            musicContentList[index].aritist.color = new Color(1, 196f / 255f, 39f / 255f);
            musicContentList[index].origin.color = new Color(1, 196f / 255f, 39f / 255f);
            musicContentList[index].desc.color = new Color(1, 196f / 255f, 39f / 255f);
        };
    }

    private UnityEngine.Events.UnityAction PageClick(int page)
    {
        return () =>
        {
            SetPage(page);
        };
    }

    public void ShowUI()
    {
        // Focus always goes to row 0 of the list.
        EventSystem.current.SetSelectedGameObject(musicContentList[0].button.gameObject);
        thisAnimator.enabled = true;
        thisAnimator.Play(hashShow);

        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }

    public void HideUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashHide);

        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
    }

    public void Back()
    {
        HideUI();
        mainPanel.ShowUI();
        gameLogo.IntroUI();
        extraElements.IntroUI();
        // The row is reset and the menu music restarted only when a track was played here;
        // otherwise the current music keeps playing.
        if (playingIndex >= 0 && playingIndex < musicList.Count)
        {
            musicContentList[playingIndex].title.color = new Color(1, 1, 1);
            musicContentList[playingIndex].aritist.color = new Color(1, 1, 1);
            musicContentList[playingIndex].origin.color = new Color(1, 1, 1);
            musicContentList[playingIndex].desc.color = new Color(1, 1, 1);
            audioManager.BGMPlay(audioObj, audioSources.bgm);
            playingIndex = -1;
        }
    }
}
