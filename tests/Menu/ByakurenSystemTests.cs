/*
 * Tests the perk panel, where magic pieces saved to disk unlock rows of three perk toggles. Equip
 * applies the picked perks to the player at once and saves them, and the next level start applies
 * them again through LevelInitialization. SavePieces writes the piece flags and reloads
 * PlayerData, Level builds the player with its drop helpers, Rows builds the Equipment toggles and
 * Panel wraps them in a UI_ByakurenSystem with Equip and Close buttons. RangedHit measures how
 * much a fixed ranged hit takes off the player's dp. Together they let each test go from saved
 * pieces to the effects of the chosen perks.
 */
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ByakurenSystemTests : GameTest
{
    /// <summary>A level start after Rigs.Systems, with the characters a store picked: the player as its
    /// prefab holds it (the drop helpers, DropItemWhenHit as its damage listener) and
    /// LevelInitialization, which applies the saved perks.</summary>
    static PlayerSystem Level()
    {
        // The characters are chosen before the player is built, as a store would set them.
        PlayerData.LevelInitCh = new[] { CharacterType.CIRNO, CharacterType.MARISA };
        PlayerSystem player = Rigs.Player();
        GameObject drop = Rigs.Prefab("Drop");
        DropItemWhenHit whenHit = player.gameObject.AddComponent<DropItemWhenHit>();
        whenHit.itemObj = drop;
        // A probability of 1 keeps drop-on-hit from depending on chance.
        whenHit.probability = 1f;
        player.thisUnit.onUnitDamaged = whenHit;
        DropItemByTime byTime = player.gameObject.AddComponent<DropItemByTime>();
        byTime.itemObj = drop;
        // The 2 s interval is what the drop test waits 2.5 s for.
        byTime.dropInterval = 2f;
        player.gameObject.AddComponent<DropBombByTime>().itemObj = drop;
        GameObject init = SettingsRig.Root("LevelInitialization");
        // An empty piece-id list gives LevelInitialization nothing to check.
        init.AddComponent<LevelInitialization>().checkPieceId = new int[0];
        init.SetActive(true);
        // One frame lets the newly activated objects run their start-up work, including
        // LevelInitialization applying the saved perks.
        FrameLoop.Step();
        return player;
    }

    static void SavePieces(int count)
    {
        Rigs.Systems();
        ClearDataFolder();
        // Marks pieces 0 to count-1 as found in a cleared save, then loads it into PlayerData.
        for (int i = 0; i < count; i++) SaveLoad.SetPiece(i, true);
        PlayerData.LoadSaveData();
    }

    /// <summary>Five perk rows of three toggles (each a background and an icon image), their masks,
    /// the piece counter and the perk description.</summary>
    static Equipment Rows(GameObject root)
    {
        Equipment rows = SettingsRig.Add<Equipment>(root, "Equipment");
        rows.lines = new GameObject[5];
        rows.lineMask = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            rows.lines[i] = SettingsRig.Add<RectTransform>(rows.gameObject, "Line" + i).gameObject;
            rows.lineMask[i] = SettingsRig.Add<RectTransform>(rows.gameObject, "Mask" + i).gameObject;
            for (int j = 0; j < 3; j++)
            {
                Toggle toggle = SettingsRig.Add<Image>(rows.lines[i], "Perk" + j).gameObject.AddComponent<Toggle>();
                // Each toggle is a background Image with an Icon Image child. A row's Images
                // therefore run background, icon, background, icon and so on, which puts the third
                // perk's icon at index 5.
                SettingsRig.Add<Image>(toggle.gameObject, "Icon");
            }
        }
        // The counter shows found pieces over 50, for example "15/50".
        rows.valueText = SettingsRig.Text(rows.gameObject, "Value");
        rows.infoTitl = SettingsRig.Text(rows.gameObject, "InfoTitle");
        rows.infoText = SettingsRig.Text(rows.gameObject, "InfoText");
        return rows;
    }

    /// <summary>
    /// Columns follow the toggle order within the row.
    /// </summary>
    static Toggle Perk(Equipment rows, int row, int column) => rows.lines[row].GetComponentsInChildren<Toggle>()[column];

    /// <summary>
    /// A simulated left click. The toggle ignores it when it is not interactable, which the
    /// locked-perk check depends on.
    /// </summary>
    static void Click(Toggle toggle) => toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

    /// <summary>The Byakuren panel of the level, closed; its buttons equip (submit) and close.</summary>
    static UI_ByakurenSystem Panel(out Button equip, out Button close)
    {
        GameObject root = SettingsRig.Root("ByakurenSystem");
        UI_ByakurenSystem panel = root.AddComponent<UI_ByakurenSystem>();
        panel.cg = root.AddComponent<CanvasGroup>();
        panel.byakurenUi = Rows(root);
        panel.gameUiCamera = new GameObject("GameUICamera");
        panel.gameUiCanvasGroup = new GameObject("GameUI").AddComponent<CanvasGroup>();
        SettingsRig.Audio();
        panel.audioCTL = SettingsRig.Add<UI_MapAudioCTL>(root);
        panel.audioCTL.audioSources = panel.audioCTL.gameObject.AddComponent<UI_MenuAudioSources>();
        panel.audioCTL.audioSources.click = panel.audioCTL.gameObject.AddComponent<AudioSource>();
        equip = SettingsRig.Button(root, "Equip");
        close = SettingsRig.Button(root, "Close");
        // Equip submits the picked perks and Close hides the panel.
        equip.onClick.AddListener(panel.byakurenUi.submitDown);
        close.onClick.AddListener(panel.HiddenByakurenSystem);
        panel.btns = new[] { equip, close };
        return panel;
    }

    static float RangedHit(Unit unit)
    {
        float before = unit.GetDp();
        // A 20 ranged hit with no source. A 10% reduction shows as 18 lost instead of 20.
        DamageSystem.UnitDamageTarget(null, unit, DamageType.Ranged, 20f, 0f, unit.transform.position, Vector3.forward, 0f, false);
        return before - unit.GetDp();
    }

    [Fact]
    public void PerksEquippedOnThePanelApplyAtOnceAndAtTheNextLevelStart()
    {
        // 15 pieces open the first three rows.
        SavePieces(15);
        PlayerSystem player = Level();
        Unit unit = player.thisUnit;
        UI_ByakurenSystem panel = Panel(out Button equip, out Button close);
        panel.gameObject.SetActive(true);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal("15/50", panel.byakurenUi.valueText.text);
        Assert.True(panel.cg.interactable);
        Assert.False(panel.gameUiCamera.activeSelf);
        // The player is invulnerable while the panel is open and loses this once the panel is
        // closed.
        Assert.Equal(ArmorType.INVULNERABLE, unit.armorType);

        // Picks the second perk of row 0, the second of row 1 and the third of row 2.
        Click(Perk(panel.byakurenUi, 0, 1));
        Click(Perk(panel.byakurenUi, 1, 1));
        Click(Perk(panel.byakurenUi, 2, 2));
        Assert.Equal("势如破竹", panel.byakurenUi.infoTitl.text);
        equip.onClick.Invoke();
        close.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        Assert.True(panel.gameUiCamera.activeSelf && panel.gameUiCanvasGroup.interactable);
        Assert.NotEqual(ArmorType.INVULNERABLE, unit.armorType);
        // The 20 ranged hit now costs only 18.
        Assert.Equal(18f, RangedHit(unit), 3);
        Assert.Equal(100f, unit.dpRechargeSpeed);
        Assert.Equal(20f, player.GetComponent<PlayerActionBar>().actionMaxValue);

        // A fresh start: the same perk effects now come only from the saved data.
        FrameLoop.Reset();
        Rigs.Systems();
        PlayerData.LoadSaveData();
        player = Level();
        Assert.Equal(18f, RangedHit(player.thisUnit), 3);
        Assert.Equal(100f, player.thisUnit.dpRechargeSpeed);
        Assert.Equal(20f, player.GetComponent<PlayerActionBar>().actionMaxValue);
        panel = Panel(out equip, out close);
        panel.gameObject.SetActive(true);
        // Reopening shows the saved choices checked and the other toggles off.
        Assert.True(Perk(panel.byakurenUi, 0, 1).isOn && Perk(panel.byakurenUi, 2, 2).isOn && !Perk(panel.byakurenUi, 2, 1).isOn);
        // A freshly opened panel starts with an empty description title.
        Assert.Equal("", panel.byakurenUi.infoTitl.text);
    }

    [Fact]
    public void RowsOpenAt1_6_15_24And40PiecesAndALockedPerkCannotBeChosen()
    {
        SettingsRig.Inputs();
        GameObject root = SettingsRig.Root("Byakuren");
        Equipment rows = Rows(root);
        root.SetActive(true);
        // Each piece count is paired with the number of rows it opens. For example, 14 pieces open
        // 2 rows, 15 open 3 and 40 open all 5.
        int[] pieces = { 0, 1, 5, 6, 14, 15, 23, 24, 39, 40 };
        int[] open = { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5 };
        for (int k = 0; k < pieces.Length; k++)
        {
            PlayerData.Piece = new bool[50];
            for (int i = 0; i < pieces[k]; i++) PlayerData.Piece[i] = true;
            // One frame lets the panel refresh from the new piece flags.
            FrameLoop.Step();
            for (int row = 0; row < 5; row++)
            {
                bool unlocked = row < open[k];
                Assert.Equal(unlocked, !rows.lineMask[row].activeSelf);
                Assert.Equal(unlocked, Perk(rows, row, 2).interactable);
                // Index 5 is the third perk's icon, drawn at full red when its row is unlocked and
                // at 0.5 when locked.
                Assert.Equal(unlocked ? 1f : 0.5f, rows.lines[row].GetComponentsInChildren<Image>()[5].color.r);
            }
        }
        PlayerData.Piece = new bool[50];
        FrameLoop.Step();
        // With 0 pieces row 0 is locked, so the click must not turn the toggle on.
        Click(Perk(rows, 0, 0));
        Assert.False(Perk(rows, 0, 0).isOn);
    }

    [Fact]
    public void ChangingARowsPerkTakesTheOldOneOffAndTheDropPerksDrop()
    {
        SavePieces(15);
        PlayerSystem player = Level();
        UI_ByakurenSystem panel = Panel(out Button equip, out Button close);
        panel.gameObject.SetActive(true);
        FrameLoop.RunSeconds(0.3f);
        // Equips row 0's second perk, then swaps it for row 0's first perk and adds row 1's first
        // perk.
        Click(Perk(panel.byakurenUi, 0, 1));
        equip.onClick.Invoke();
        Click(Perk(panel.byakurenUi, 0, 1));
        Click(Perk(panel.byakurenUi, 0, 0));
        Click(Perk(panel.byakurenUi, 1, 0));
        equip.onClick.Invoke();
        close.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);

        // A full 20 is lost, so the removed perk's reduction is gone.
        Assert.Equal(20f, RangedHit(player.thisUnit), 3);
        // The hit itself dropped an item.
        Assert.NotNull(GameObject.Find("Drop(Clone)"));
        FrameLoop.RunSeconds(2.5f);
        // Within 2.5 s the timed drop adds at least one more.
        Assert.True(Object.FindObjectsOfType<Transform>().Count(t => t.name == "Drop(Clone)") >= 2, "a Power drop after its interval");
        XmlDocument save = new XmlDocument();
        save.Load(SettingsRig.SaveFile);
        // The save holds one skill entry per row, with the first two rows at "1" and the other
        // three at "0".
        Assert.Equal(new[] { "1", "1", "0", "0", "0" }, save.SelectNodes("/root/magicPiecesSkills/skill").Cast<XmlNode>().Select(n => n.InnerText));
    }
}
