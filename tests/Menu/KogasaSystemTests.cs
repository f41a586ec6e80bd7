/*
 * Drives the Kogasa upgrade screen on a hub that is built after a level-start player exists, so
 * upgrades can be checked on the live weapons. Each data row gets two skills of two steps costing
 * 40 then 80, with buttons named row-skill-step, and contentActiveList maps row i to CharacterType
 * i. Buy picks a step twice and answers yes; confirm or cancel then decides what reaches
 * PlayerData, the save XML and the weapons. The last two tests skip the screen, write
 * KogasaSystemSaveData directly, then reload and start a level to read each weapon's upgrade.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuSceneRig;

/// <summary>M8: the Kogasa screen buys weapon upgrade levels; the saved levels reach the weapons.</summary>
public class KogasaSystemTests : GameTest
{
    UI_KogasaSystem kogasa;
    HubMenuRig hub;
    PlayerSystem player;

    /// <summary>The player at level start with the team the store left.</summary>
    static PlayerSystem LevelStart()
    {
        // Cirno and Marisa are set as the starting team before the player is built and
        // initialized; the tests read weapons from the resulting CharacterList.
        PlayerData.LevelInitCh[0] = CharacterType.CIRNO;
        PlayerData.LevelInitCh[1] = CharacterType.MARISA;
        PlayerSystem p = LevelRig.Player();
        LevelRig.Initialization();
        return p;
    }

    /// <summary>The hub at level start with the Kogasa screen, then opened.</summary>
    void Open(float points)
    {
        NewSave();
        PlayerData.Point = points;
        SaveLoad.SetPoint();
        // The player must exist before the hub so that a confirmed upgrade can reach its weapons
        // without a new level start.
        player = LevelStart();
        hub = HubMenuRig.Build((h, screen) =>
        {
            kogasa = screen.gameObject.AddComponent<UI_KogasaSystem>();
            kogasa.thisCanvasGroup = screen.gameObject.AddComponent<CanvasGroup>();
            kogasa.thisCamera = new GameObject("KogasaCamera");
            kogasa.infoTitle = Add<Text>(screen, "InfoTitle");
            kogasa.infoContent = Add<Text>(screen, "InfoContent");
            kogasa.infoPoint = Add<Text>(screen, "InfoPoint");
            kogasa.infoPrice = Add<Text>(screen, "InfoPrice");
            kogasa.unlockMask = HubMenuRig.Rect(screen, "UnlockMask");
            kogasa.lockMask = HubMenuRig.Rect(screen, "LockMask");
            kogasa.content = HubMenuRig.Rect(screen, "Content");
            kogasa.selectedOutlineObj = HubMenuRig.Rect(screen, "Outline");
            kogasa.cancelBtn = Btn(screen, "Cancel");
            kogasa.confirmBtn = Btn(screen, "Confirm");
            kogasa.modal = h.modal;
            kogasa.gameUiCamera = h.gameUiCamera;
            kogasa.gameUiCanvas = h.gameUiCanvas;
            h.modal.unableCanvas = new[] { kogasa.thisCanvasGroup };
            // kogasa.data and contentActiveList arrive already sized; only their elements are
            // filled here.
            for (int i = 0; i < kogasa.data.Length; i++)
            {
                kogasa.data[i] = new KogasaSystemData();
                for (int j = 0; j < 2; j++)
                    kogasa.data[i].skills[j] = new KogasaSystemData.Item
                    {
                        cost = new[] { 40f, 80f },
                        skillBtn = new[] { Btn(kogasa.content.transform, i + "-" + j + "a"), Btn(kogasa.content.transform, i + "-" + j + "b") },
                    };
            }
            for (int i = 0; i < kogasa.contentActiveList.Length; i++)
                kogasa.contentActiveList[i].chType = (CharacterType)i;
        });
        FrameLoop.Step();
        kogasa.gameObject.SetActive(true);   // the hub's trigger opens the screen
        FrameLoop.RunSeconds(0.3f);
    }

    Button SkillButton(int row, int skill, int step) { return kogasa.data[row].skills[skill].skillBtn[step]; }

    /// <summary>Picks a step, picks it again to ask for the purchase, and answers yes.</summary>
    void Buy(Button b)
    {
        Click(b);
        Click(b);
        Click(hub.modal.yesButton);
        FrameLoop.RunSeconds(0.4f);
    }

    TenshiWeapon Tenshi { get { return player.CharacterList.Find(c => c.characterType == CharacterType.TENSHI).character.GetComponent<TenshiWeapon>(); } }

    [Fact]
    public void ConfirmedUpgradeIsSavedAndReachesTheWeapon()
    {
        Open(100);
        // Saved level 0 shows as UpgradeOne.
        Assert.Equal(TenshiWeapon.TenshiUpgrade.UpgradeOne, Tenshi.upgradelevel_1);
        Buy(SkillButton(0, 0, 0));
        // The 40-point first step is pending: 100 is shown with 40 in red, and nothing is taken
        // yet.
        Assert.Equal("100 - <color=red>40</color>", kogasa.infoPoint.text);
        Click(kogasa.confirmBtn);
        FrameLoop.RunSeconds(0.3f);

        // 100 - 40 = 60. Row 0 skill 0 is saved at level 1, which the weapon shows as UpgradeTwo,
        // while the untouched second skill stays UpgradeOne.
        Assert.Equal(60f, PlayerData.Point);
        Assert.Contains("<point>60</point>", SaveXml);
        Assert.Equal(1, SaveLoad.GetKogasaSystemData()[0, 0]);
        Assert.Equal(TenshiWeapon.TenshiUpgrade.UpgradeTwo, Tenshi.upgradelevel_1);
        Assert.Equal(TenshiWeapon.TenshiUpgrade.UpgradeOne, Tenshi.upgradelevel_2);
    }

    [Fact]
    public void UpgradeBeyondThePointsIsRefusedAndCancelLeavesTheSave()
    {
        Open(100);
        string before = SaveXml;
        Buy(SkillButton(0, 0, 0));
        // The second step costs 80, but only 100 - 40 = 60 remain after the pending first step, so
        // the check counts the unconfirmed spend and shows the notice.
        Click(SkillButton(0, 0, 1));
        Click(SkillButton(0, 0, 1));
        Assert.Contains("你身上点数不够升级！", hub.modal.content.text);
        Click(hub.modal.yesButton);
        FrameLoop.RunSeconds(0.4f);
        // Until confirm or cancel, the screen still holds level 1 from the first step.
        Assert.Equal(1, kogasa.data[0].skills[0].level);

        Click(kogasa.cancelBtn);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(before, SaveXml);
        Assert.Equal(100f, PlayerData.Point);
        Assert.Equal(TenshiWeapon.TenshiUpgrade.UpgradeOne, Tenshi.upgradelevel_1);
        // Reopening the screen rereads the levels, so after cancel the row is back at level 0.
        kogasa.gameObject.SetActive(false);
        kogasa.gameObject.SetActive(true);
        Assert.Equal(0, kogasa.data[0].skills[0].level);
    }

    [Fact]
    public void SavedLevelsReachEachWeaponAtLevelStart()
    {
        NewSave();
        // Levels are written straight into PlayerData, saved and reloaded, so only the save's path
        // to the weapons is tested.
        PlayerData.KogasaSystemSaveData[2, 0] = 2;   // Cirno
        PlayerData.KogasaSystemSaveData[2, 1] = 1;
        PlayerData.KogasaSystemSaveData[4, 1] = 2;   // Marisa
        PlayerData.KogasaSystemSaveData[5, 0] = 1;   // Utsuho
        SaveLoad.SetKogasaSystemData();
        PlayerData.LoadSaveData();
        player = LevelStart();

        T Weapon<T>(CharacterType t) => player.CharacterList.Find(c => c.characterType == t).character.GetComponent<T>();
        // Level 2 gives UpgradeThree, 1 gives UpgradeTwo and 0 gives UpgradeOne: each level maps
        // to the enum value one step above it.
        Assert.Equal(CirnoWeapon.CirnoUpgrade.UpgradeThree, Weapon<CirnoWeapon>(CharacterType.CIRNO).upgradelevel_1);
        Assert.Equal(CirnoWeapon.CirnoUpgrade.UpgradeTwo, Weapon<CirnoWeapon>(CharacterType.CIRNO).upgradelevel_2);
        Assert.Equal(MarisaWeapon.MarisaUpgrade.UpgradeOne, Weapon<MarisaWeapon>(CharacterType.MARISA).upgradelevel_1);
        Assert.Equal(MarisaWeapon.MarisaUpgrade.UpgradeThree, Weapon<MarisaWeapon>(CharacterType.MARISA).upgradelevel_2);
        Assert.Equal(UtsuhoWeapon.UtsuhoUpgrade.UpgradeTwo, Weapon<UtsuhoWeapon>(CharacterType.UTSUHO).upgradelevel_1);
    }

    [Fact]
    public void RemiliaLevelSavedInRowSixIsNotResetByTheSpareRowsAfterIt()
    {
        NewSave();
        PlayerData.KogasaSystemSaveData[6, 0] = 2;   // Remilia; rows 7 to 10 stay at 0
        SaveLoad.SetKogasaSystemData();
        PlayerData.LoadSaveData();
        player = LevelStart();

        // The level 2 in row 6 must still read UpgradeThree, not be overwritten by the zero rows
        // after it.
        RemiliaWeapon remilia = player.CharacterList.Find(c => c.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
        Assert.Equal(RemiliaWeapon.RemiliaUpgrade.UpgradeThree, remilia.upgradelevel_1);
    }
}
