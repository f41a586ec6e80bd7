/*
 * Shows a grid of five rows by three toggles whose rows unlock as PlayerData.PieceCount grows, and
 * stores the chosen toggles into PlayerData. Equipment sets up each toggle's description at Awake
 * and recomputes every frame which rows are usable. It also copies toggle states to and from
 * PlayerData.ByakurenSystemSaveData. UI_ByakurenSystem opens the panel on enable by pausing units,
 * hiding the game UI and fading this panel in; hiding fades it out before the game UI returns and
 * units resume.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 白莲之刃系统UI界面
/// </summary>
public class Equipment : MonoBehaviour
{
    public GameObject[] lines;
    public GameObject[] lineMask;
    public Text valueText;
    [System.Serializable]
    public struct SkillInfo
    {
        public string title;
        public string text;

        public SkillInfo(string title, string text)
        {
            this.title = title;
            this.text = text;
        }
    }
    /// <summary>
    /// Indexed [row, column], matching the row index of lines and the toggle position within that
    /// row; Awake expects lines to hold at least five rows with at least three Toggle children
    /// each.
    /// </summary>
    public SkillInfo[,] skillInfo;
    public Text infoTitl;
    public Text infoText;
    /// <summary>
    /// Number of unlocked rows counted from the top; rows with an index below it are usable.
    /// </summary>
    int allowIndex = 0;
    public int maxPiece = 50;
    public int pieceValue
    {
        get
        {
            return PlayerData.PieceCount;
        }
    }

    private void Awake()
    {
        skillInfo = new SkillInfo[5, 3];
        skillInfo[0, 0] = new SkillInfo("寻龙尺·壹", "被攻击时会掉落蓝点");
        skillInfo[0, 1] = new SkillInfo("固若金汤",  "对远程伤害防御提高10%");
        skillInfo[0, 2] = new SkillInfo("坚如磐石",  "对近战伤害防御提高25%");
        skillInfo[1, 0] = new SkillInfo("寻龙尺·贰", "每隔一段时间搜寻一些Power");
        skillInfo[1, 1] = new SkillInfo("疾速充能α", "护盾恢复速度提高至2.5倍");
        skillInfo[1, 2] = new SkillInfo("疾速充能β", "护盾提前0.5秒开始恢复");
        skillInfo[2, 0] = new SkillInfo("寻龙尺·叁", "每隔一段时间搜寻一个Bomb");
        skillInfo[2, 1] = new SkillInfo("动若脱兔",  "冲刺能量恢复速度提高50%");
        skillInfo[2, 2] = new SkillInfo("势如破竹",  "冲刺能量最大值提高100%");
        skillInfo[3, 0] = new SkillInfo("寻龙尺·终", "Power获取量翻倍");
        skillInfo[3, 1] = new SkillInfo("金钟罩",    "护盾最大值提高");
        skillInfo[3, 2] = new SkillInfo("躯不坏",    "护盾常时回复");
        skillInfo[4, 0] = new SkillInfo("？？？",    "敬请期待");
        skillInfo[4, 1] = new SkillInfo("？？？",    "敬请期待");
        skillInfo[4, 2] = new SkillInfo("？？？",    "敬请期待");
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Each toggle gets its own listener bound to its cell by child order, so toggle j
                // of row i shows skillInfo[i, j].
                lines[i].GetComponentsInChildren<Toggle>()[j].onValueChanged.AddListener(ShowInfo(skillInfo[i, j]));
            }
        }
    }

    /// <summary>
    /// The returned listener ignores the toggle's new value, so the description appears both when a
    /// toggle is switched on and when it is switched off.
    /// </summary>
    private UnityEngine.Events.UnityAction<bool> ShowInfo(SkillInfo info)
    {
        return (value) =>
        {
            infoTitl.text = info.title;
            infoText.text = info.text;
        };
    }

    public void RefreshInfo()
    {
        infoTitl.text = string.Empty;
        infoText.text = string.Empty;
    }

    void Update()
    {
        valueText.text = pieceValue.ToString() + @"/" + maxPiece.ToString();
        // The division result survives only when no threshold below is met; for example 20 pieces
        // meet 1, 6 and 15, giving 3 unlocked rows, while 0 pieces keeps 0 and masks every row.
        allowIndex = pieceValue / 10;
        int[] piecesToOpenRow = new int[] { 1, 6, 15, 24, 40 };
        for (int i = 0; i < piecesToOpenRow.Length; i++)
        {
            if (pieceValue >= piecesToOpenRow[i])
                allowIndex = i + 1;
        }
        // Every row is reset each frame: locked rows stay visible with their mask on, their first
        // three toggles disabled and their first six Image components greyed to half brightness,
        // and unlocked rows get the reverse. lineMask must be at least as long as lines.
        if (lines.Length > 0)
            for (int i = 0; i < lines.Length; i++)
            {
                if (i < allowIndex)
                {
                    lines[i].SetActive(true);
                    lineMask[i].SetActive(false);
                    //按键
                    for (int j = 0; j < 3; j++)
                    {
                        lines[i].GetComponentsInChildren<Toggle>()[j].interactable = true;
                    }
                    //图标颜色
                    for (int z = 0; z < 6; z++)
                    {
                        lines[i].GetComponentsInChildren<Image>()[z].color = new Color(1f, 1f, 1f);
                    }
                }
                else
                {
                    lines[i].SetActive(true);
                    lineMask[i].SetActive(true);
                    //按键
                    for (int j = 0; j < 3; j++)
                    {
                        lines[i].GetComponentsInChildren<Toggle>()[j].interactable = false;
                    }
                    //图标颜色
                    for (int z = 0; z < 6; z++)
                    {
                        lines[i].GetComponentsInChildren<Image>()[z].color = new Color(0.5f, 0.5f, 0.5f);
                    }
                }
            }
    }
    bool[,] skillData = new bool[5, 3];
    public void submitDown()
    {
        if (lines.Length > 0)
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    skillData[i, j] = lines[i].GetComponentsInChildren<Toggle>()[j].isOn;
                    PlayerData.ByakurenSystemSaveData[i, j] = skillData[i, j];
                    // These calls sit inside the inner loop, so the reload and the disk write run
                    // once per cell, fifteen times per submit.
                    PlayerData.LoadByakurenSystem();
                    //保存到硬盘
                    SaveLoad.SetSkill();
                }
            }
    }

    public void LoadData()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Setting isOn fires onValueChanged when the value changes, which runs that cell's
                // ShowInfo listener and writes its text into the info fields.
                lines[i].GetComponentsInChildren<Toggle>()[j].isOn = PlayerData.ByakurenSystemSaveData[i, j];
            }
        }
    }
}

/// <summary>
/// 白莲之刃系统Slot
/// </summary>
public class ByakurenSystemProxy
{
    public SetProxy setProxy;
    public delegate void SetProxy(bool on);
}

public class UI_ByakurenSystem : MonoBehaviour
{
    public CanvasGroup cg;
    public Equipment byakurenUi;
    public GameObject gameUiCamera;
    public CanvasGroup gameUiCanvasGroup;
    public UI_MapAudioCTL audioCTL;
    public Button[] btns;

    void Start()
    {
        audioCTL.AddButtonClickAudio(btns);
    }

    private void OnEnable()
    {
        ShowByakurenSystem();
    }

    public void ShowByakurenSystem()
    {
        UnitManger.instance.PauseAllUnit(true);
        gameUiCanvasGroup.alpha = 0;
        gameUiCamera.SetActive(false);
        gameUiCanvasGroup.interactable = false;
        gameUiCanvasGroup.blocksRaycasts = false;
        // Input on this panel is enabled only once the 0.3 second fade-in finishes.
        cg.DOFade(1, 0.3f).OnComplete(() =>
        {
            cg.interactable = true;
            cg.blocksRaycasts = true;
        });
        // LoadData runs before RefreshInfo because restoring toggles can trigger ShowInfo
        // listeners; clearing afterwards leaves the info fields empty when the panel opens.
        byakurenUi.LoadData();
        byakurenUi.RefreshInfo();
    }

    public void HiddenByakurenSystem()
    {
        // Everything else waits for the fade-out to complete, so the game UI and units resume only
        // after this panel is fully transparent.
        cg.DOFade(0,0.3f).OnComplete(() =>
        {
            cg.interactable = false;
            cg.blocksRaycasts = false;
            gameUiCamera.SetActive(true);
            gameUiCanvasGroup.DOFade(1, 0.2f);
            gameUiCanvasGroup.interactable = true;
            gameUiCanvasGroup.blocksRaycasts = true;
            UnitManger.instance.PauseAllUnit(false);
        });
    }
}
