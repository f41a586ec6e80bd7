/*
 * Runs the pre-level store where the player swaps the main and sub character for points, plus
 * several small menu panels. UI_Store snapshots the current pair as free when opened and lets
 * either slot be replaced from a popup listing the other allowed characters. It keeps each slot's
 * cost in _costPoint, and StartGame subtracts the total from PlayerData.Point, saves it and passes
 * the picks and their ammo to the level. The joystick and world map panels switch CanvasGroup
 * input and play animator states by precomputed hash. UITextParse rewrites its Text on enable, and
 * UI_TutorialPage freezes time and player control while its pages are stepped through by input.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI角色交易
/// </summary>
public class UI_Store : MonoBehaviour
{
    //UI属性
    public Button mainChangeButton;
    public Image mainIcon;
    public Button subChangeButton;
    public Image subIcon;
    public Image changePanel;
    public Image changePanelContent;
    public Button changePanelBackButton;
    public UI_Store_Item itemTpl;
    public Text point;
    /// <summary>
    /// Points read when the store opens; the balance shown keeps this value and only shows the
    /// pending cost beside it, and StartGame subtracts that cost.
    /// </summary>
    public int currentPoint;
    public Button startButton;
    public Button backToMenuButton;
    public CanvasGroup mapContentCanvasGroup;
    public UI_Map uiMap;
    public UI_MapAudioCTL uiAudioCtl;

    [System.Serializable]
    public struct CharacterIcon
    {
        public CharacterType type;
        public Sprite sprite;
        public int cost;
        public float ammo;
    }
    /// <summary>
    /// Lookup table by character type; a type with no entry gets a null sprite, zero cost and zero
    /// ammo.
    /// </summary>
    public CharacterIcon[] iconMap;

    //角色数据
    public CharacterType mainCh = CharacterType.REISEN;
    public CharacterType subCh = CharacterType.TENSHI;
    public float mainAmmo;
    public float subAmmo;
    /// <summary>
    /// Snapshot of the pair held when the store opened; picking either of these again costs nothing
    /// and restores its saved ammo instead of the table value.
    /// </summary>
    public CharacterType[] freeCh = new CharacterType[2];
    public float[] freeAmmo = new float[2];

    //修改列表
    private List<UI_Store_Item> itemList;

    //计算费用用临时变量
    public int[] _costPoint = new int[2];
    /// <summary>
    /// Total cost of the current picks, slot 0 for main and slot 1 for sub; for example 3 and 5
    /// give 8.
    /// </summary>
    public int costPoint
    {
        get
        {
            return _costPoint[0] + _costPoint[1];
        }
    }
    public List<CharacterType> allowChList
    {
        get
        {
            return PlayerData.allowCharacterList;
        }
    }

    /// <summary>
    /// 显示商店
    /// </summary>
    public void ShowStore()
    {
        // The map keeps blocking raycasts but is not interactive, so clicks are caught there
        // without reaching map controls while the store is up.
        mapContentCanvasGroup.interactable = false;
        mapContentCanvasGroup.blocksRaycasts = true;

        // The current pair is marked free before Refresh, since GetChCost and GetChAmmo read
        // freeCh.
        freeCh[0] = mainCh;
        freeCh[1] = subCh;
        freeAmmo[0] = mainAmmo;
        freeAmmo[1] = subAmmo;
        currentPoint = (int)PlayerData.Point;
        Refresh();

        //如果不是普通关卡，自动开始，或者跳转至商店界面
        int nowLevel = StageLevelManager.instance().loadingPanel.nowSelectedLevel;
        // Levels numbered below 2 skip the store screen and start at once with the current picks.
        if (nowLevel < 2) StartGame();
        else gameObject.SetActive(true);
    }

    private void Awake()
    {
        //关闭交换主角窗口
        changePanel.gameObject.SetActive(false);
        //按钮事件
        mainChangeButton.onClick.AddListener(ShowChangePanel(true));
        subChangeButton.onClick.AddListener(ShowChangePanel(false));
        changePanelBackButton.onClick.AddListener(CloseChangePanel);
        backToMenuButton.onClick.AddListener(BackToMenu);
        startButton.onClick.AddListener(StartGame);
        //按钮音效
        Button[] buttons = new Button[]
        {
            mainChangeButton, subChangeButton, changePanelBackButton,
            backToMenuButton, startButton
        };
        uiAudioCtl.AddButtonClickAudio(buttons);
        //item模板
        itemTpl.gameObject.SetActive(false);
        itemList = new List<UI_Store_Item>();
        //计算费用用临时变量
        currentPoint = (int)PlayerData.Point;
        _costPoint[0] = 0;
        _costPoint[1] = 0;
    }

    //++++ 基本跳转 ++++
    private void BackToMenu()
    {
        gameObject.SetActive(false);
        // Returns controller focus to the map entry that was last selected.
        EventSystem.current.SetSelectedGameObject(uiMap.lastSelected);
        mapContentCanvasGroup.interactable = true;
        mapContentCanvasGroup.blocksRaycasts = true;
    }

    private void StartGame()
    {
        //扣除货币
        PlayerData.Point = currentPoint - costPoint;
        SaveLoad.SetPoint();

        //传递订单
        PlayerData.LevelInitCh[0] = mainCh;
        PlayerData.LevelInitCh[1] = subCh;
        PlayerData.LevelInitChAmmo[0] = mainAmmo;
        PlayerData.LevelInitChAmmo[1] = subAmmo;

        StageLevelManager.instance().loadingPanel.ShowUI();
    }
    //++++ 基本跳转 ++++

    private void Start()
    {
        // ShowStore redraws the icons and point text too, each time the store opens.
        Refresh();
        ShowStore();
    }

    private void Update()
    {

    }

    /// <summary>
    /// 角色交换界面生成
    /// </summary>
    /// <param name="isMain">isMain == true ? 改变主人公 : 改变副手</param>
    /// <returns></returns>
    private UnityAction ShowChangePanel(bool isMain)
    {
        return () =>
        {
            changePanel.gameObject.SetActive(true);
            //按钮消失
            backToMenuButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(false);
            //载入角色选择按钮
            changePanelContent.rectTransform.localScale = Vector3.zero;
            // The choice list is built only when the 0.3 second grow animation finishes.
            changePanelContent.rectTransform.DOScale(1, 0.3f).OnComplete(() =>
            {
                //剔除正副射手
                int length = 2;
                // The array size assumes both current characters appear once in allowChList, and
                // only one entry is removed when main and sub are the same character; for example
                // five allowed characters with two different picks give three choices.
                if (mainCh == subCh) length = 1;
                CharacterType[] otherChs = new CharacterType[
                    allowChList.Count - length
                ];
                int j = 0;
                for (int i = 0; i < allowChList.Count; i++)
                {
                    if (allowChList[i] != mainCh && allowChList[i] != subCh)
                    {
                        otherChs[j] = allowChList[i];
                        j++;
                    }
                }
                //生成物品列表
                for (int i = 0; i < otherChs.Length; i++)
                {
                    UI_Store_Item tmpItem = Instantiate(itemTpl);
                    CharacterType tmpType = otherChs[i];
                    tmpItem.gameObject.SetActive(true);
                    tmpItem.GetComponent<RectTransform>().localScale =
                        itemTpl.GetComponent<RectTransform>().localScale;
                    tmpItem.gameObject.transform.SetParent(changePanelContent.transform);
                    //设置icon
                    tmpItem.icon.sprite = GetChIcon(tmpType);
                    //设置cost
                    tmpItem.cost.text = GetChCost(tmpType).ToString();
                    //积分不足则不可用
                    if (currentPoint - (isMain ? _costPoint[1] : _costPoint[0]) - GetChCost(tmpType) < 0)
                    {
                        tmpItem.button.interactable = false;
                    }
                    //设置按钮功能
                    uiAudioCtl.AddButtonClickAudio(new Button[] { tmpItem.button });
                    // The listener captures this item's type and the isMain flag, writes the pick,
                    // its ammo and its cost into the matching slot, then redraws and closes the
                    // panel.
                    tmpItem.button.onClick.AddListener(() =>
                    {
                        if (isMain)
                        {
                            mainCh = tmpType;
                            mainAmmo = GetChAmmo(tmpType);
                            _costPoint[0] = GetChCost(tmpType);
                        }
                        else
                        {
                            subCh = tmpType;
                            subAmmo = GetChAmmo(tmpType);
                            _costPoint[1] = GetChCost(tmpType);
                        }

                        Refresh();
                        CloseChangePanel();
                        return;
                    });
                    //添加至列表
                    itemList.Add(tmpItem);
                }
            });
        };
    }

    /// <summary>
    /// 根据角色类型获取角色Icon对象
    /// </summary>
    private Sprite GetChIcon(CharacterType type)
    {
        // Returns the sprite of the first matching entry, or null when the type is not in iconMap.
        Sprite icon = null;
        for (int i = 0; i < iconMap.Length; i++)
        {
            if (type == iconMap[i].type)
            {
                icon = iconMap[i].sprite;
                break;
            }
        }
        return icon;
    }
    /// <summary>
    /// 根据角色类型获取Ammo
    /// </summary>
    private float GetChAmmo(CharacterType type)
    {
        float ammo = 0;
        for (int i = 0; i < iconMap.Length; i++)
        {
            if (type == iconMap[i].type)
            {
                bool isFree = false;
                for (int j = 0; j < freeCh.Length; j++)
                {
                    if (type == freeCh[j])
                    {
                        isFree = true;
                        break;
                    }
                }
                // A character from the opening pair keeps the ammo it had then, so switching main
                // away and back restores freeAmmo[0] rather than the table value.
                if (!isFree)
                {
                    ammo = iconMap[i].ammo;
                }
                else
                {
                    // freeCh[0] is checked first, so if both free slots hold the same type, slot
                    // 0's ammo is used.
                    ammo = (type == freeCh[0] ? freeAmmo[0] : freeAmmo[1]);
                }
                break;
            }
        }
        return ammo;
    }
    /// <summary>
    /// 根据角色类型获取Cost
    /// </summary>
    private int GetChCost(CharacterType type)
    {
        int cost = 0;
        for (int i = 0; i < iconMap.Length; i++)
        {
            if (type == iconMap[i].type)
            {
                bool isFree = false;
                for (int j = 0; j < freeCh.Length; j++)
                {
                    if (type == freeCh[j])
                    {
                        isFree = true;
                        break;
                    }
                }
                // Free characters keep cost 0, so swapping back to an opening character drops that
                // slot's cost from costPoint.
                if (!isFree)
                {
                    cost = iconMap[i].cost;
                }
                break;
            }
        }
        return cost;
    }

    private void Refresh()
    {
        mainIcon.sprite = GetChIcon(mainCh);
        subIcon.sprite = GetChIcon(subCh);
        string spendText = string.Empty;
        // The pending cost is appended after the balance as red rich text, so 10 with cost 3 reads
        // "10 - 3"; nothing is appended at zero.
        if (costPoint > 0) spendText = "<color=#ff0000ff> - " + costPoint.ToString() + "</color>";
        point.text = currentPoint.ToString() + spendText;
    }

    private void CloseChangePanel()
    {
        // Completing a zero-length scale tween as it is killed snaps the content to full scale
        // before the shrink starts.
        changePanelContent.rectTransform.DOScale(1, 0.0f).Kill(true);
        changePanelContent.rectTransform.DOScale(0, 0.3f).OnComplete(() =>
        {
            changePanel.gameObject.SetActive(false);
            // Clones are destroyed only after the shrink, and the list is cleared so the next
            // opening starts empty.
            for (int i = 0; i < itemList.Count; i++)
            {
                Destroy(itemList[i].gameObject);
            }
            itemList.Clear();
            startButton.gameObject.SetActive(true);
            backToMenuButton.gameObject.SetActive(true);
        });
    }
}

/// <summary>
/// UI商店物品
/// </summary>
public class UI_Store_Item : MonoBehaviour
{
    public Image icon;
    public Text cost;
    public Button button;
}

/// <summary>
/// UI投影虚拟摇杆
/// </summary>
public class UI_ViewJoystickPanel : MonoBehaviour
{
    public bool isShown;
    private Animator thisAnimator;
    private CanvasGroup thisCanvasGroup;
    private int hashShow = 0;
    private int hashHide = 0;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        // The animator stays off until the first show or hide, so the alpha of 0 set here holds
        // until then.
        thisAnimator.enabled = false;
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
    }

    public void ShowUI()
    {
        // isShown makes repeated calls do nothing, so the Show state is not restarted while
        // already shown.
        if (!isShown)
        {
            isShown = true;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashShow);
            thisCanvasGroup.interactable = true;
            thisCanvasGroup.blocksRaycasts = true;
        }
    }
    public void HideUI()
    {
        if (isShown)
        {
            isShown = false;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashHide);
            thisCanvasGroup.interactable = false;
            thisCanvasGroup.blocksRaycasts = false;
        }
    }

    public void Back()
    {
        HideUI();
    }
}

/// <summary>
/// UI地图界面
/// </summary>
public class UI_WorldMapPanel : MonoBehaviour
{
    private Animator thisAnimator;
    private CanvasGroup thisCanvasGroup;
    private int hashIntro = 0;
    private int hashShow = 0;
    private int hashHide = 0;

    [Header("=== 其他UI连接 ===")]
    public UI_MainPanel mainPanel;
    public UI_GameLogo gameLogo;
    public UI_ExtraElements extraElements;
    public UI_Map uiMap;
    public UI_LevelInfoPanel infoPanel;

    private void Awake()
    {
        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        thisAnimator.enabled = false;
        hashIntro = Animator.StringToHash("Intro");
        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
    }

    public void IntroUI()
    {
        thisAnimator.enabled = true;
        thisAnimator.Play(hashIntro);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
        uiMap.SetSelected();
    }
    public void IntroUIImmediately()
    {
        thisAnimator.enabled = true;
        // Starts the intro at normalized time 1, landing on its final frame, and unlike IntroUI it
        // does not set the map selection.
        thisAnimator.Play(hashIntro, 0, 1.0f);
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }
    public void ShowUI()
    {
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

    /// <summary>
    /// Returns to the main menu: hides this panel, shows the main panel, logo and extras, moves
    /// focus to the main panel and resets the map's remembered selection.
    /// </summary>
    public void Back()
    {
        HideUI();
        mainPanel.ShowUI();
        gameLogo.ToLogo();
        extraElements.ShowUI();
        mainPanel.GetComponent<UI_SetSelected>().SetSelected();
        uiMap.ResetLastSelected();
    }
}

/// <summary>
/// UI文字按键解析
/// </summary>
public class UITextParse : MonoBehaviour
{
    private Text uiText;

    private void OnEnable()
    {
        uiText = GetComponent<Text>();
        // Replaces the text with its parsed form each time the component is enabled.
        uiText.text = StringUtility.ParseKeycode(uiText.text);
    }
}

/// <summary>
/// UI教学
/// </summary>
public class UI_TutorialPage : MonoBehaviour
{
    public List<GameObject> pageList;
    public GameObject DialogueType1;
    public GameObject DialogueType2;
    int pageIndex;
    /// <summary>
    /// Saved by StartPage and restored when the last page closes; these defaults apply if pages end
    /// without StartPage having run.
    /// </summary>
    bool enableControlSaved = true;
    float timeScaleSaved = 1f;
    private void Update()
    {
        var inputs = PlayerInputsManager.instance.playerInputs;
        // Advancing is skipped while the menu area is open; this check works while Time.timeScale
        // is 0 because Update still runs then.
        if (UI_Controller.instance.uiMenu.areaObj.activeSelf == false && (inputs.Fire.WasPressed || inputs.FireJoystick.WasPressed || inputs.Action.WasPressed))
        {
            pageList[pageIndex].SetActive(false);
            pageIndex++;
            // For example with three pages, a press on the third page makes pageIndex 3, which
            // ends the tutorial and restores the saved state.
            if (pageIndex < pageList.Count)
            {
                pageList[pageIndex].SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
                UI_TutorialCanvas.instance.Mask.SetActive(false);
                UI_TutorialCanvas.instance.TextMask.SetActive(false);
                Time.timeScale = timeScaleSaved;
                PlayerSystem.instance.enableControl = enableControlSaved;
            }
        }
        // Both dialogue objects are hidden while any page is active and shown again once none is.
        bool noPageActive = true;
        for (int j = 0; j < pageList.Count; j++)
        {
            if (pageList[j].activeSelf)
            {
                DialogueType2.SetActive(false);
                DialogueType1.SetActive(false);
                noPageActive = false;
                break;
            }
        }
        if (noPageActive)
        {
            DialogueType2.SetActive(true);
            DialogueType1.SetActive(true);
        }
    }

    public void StartPage()
    {
        // Does nothing outside RUN, so no state is saved and the page stays hidden.
        if (MissionSystem.instance().gameState == GameState.RUN)
        {
            // The current control flag and time scale are saved before freezing, so the end of the
            // tutorial restores them rather than fixed values.
            enableControlSaved = PlayerSystem.instance.enableControl;
            PlayerSystem.instance.enableControl = false;
            timeScaleSaved = Time.timeScale;
            Time.timeScale = 0;
            UI_TutorialCanvas.instance.Mask.SetActive(true);
            UI_TutorialCanvas.instance.TextMask.SetActive(true);
            gameObject.SetActive(true);
            if (pageList.Count > 0)
                pageList[0].SetActive(true);
        }
    }
}
