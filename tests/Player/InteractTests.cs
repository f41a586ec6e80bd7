/*
 * These tests check the E key: the constructor makes a Cirno and Byakuren player, and PressAction
 * presses E for exactly one frame, then runs three more frames. Lake builds a trigger lake around
 * the origin whose proxy increments lakeUsed instead of opening a map. This lets a test see
 * whether the lake was used. The mission test puts the lake and a mission trigger over the player
 * together and expects only the mission to react.
 */
using UnityEngine;
using Xunit;

/// <summary>P6: the Action key (E) through CharacterSystem.Action: a mission trigger, the lake, an item.</summary>
public class InteractTests : GameTest
{
    PlayerSystem player;

    public InteractTests()
    {
        PlayerRig.Scene();
        player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
    }

    static void PressAction()
    {
        Input.SetKey(KeyCode.E, true);
        // Releasing after a single Step means the key counts as pressed in one frame only.
        FrameLoop.Step();
        Input.SetKey(KeyCode.E, false);
        FrameLoop.Run(3);
    }

    [Fact]
    public void ActionPicksUpTheItemInReach()
    {
        // The piece lies one unit ahead of the player, within reach.
        PowerUp piece = PlayerRig.Item(PowerUpType.PIECE, 1f, new Vector3(0f, 0f, 1f));
        // The pieceId is what ends up in PlayerData.tempPiece after the pick-up.
        piece.pieceId = 3;
        FrameLoop.RunSeconds(1.5f);
        // Unity objects convert to false once destroyed, so this check and Assert.False(piece)
        // below test whether the item still exists.
        Assert.True(piece, "a piece waits for the Action key");
        Assert.True(UI_Controller.instance.uiPickUpNotice.gameObject.activeSelf, "the pick-up prompt shows");

        PressAction();

        Assert.False(piece);
        Assert.Equal(1, player.pieceCount);
        Assert.Contains(3, PlayerData.tempPiece);
        Assert.False(UI_Controller.instance.uiPickUpNotice.gameObject.activeSelf);
    }

    [Fact]
    public void ActionOnACompanionFromOutsideTheTeamReplacesTheSecondWhoIsDroppedWithHisAmmo()
    {
        CharacterObject byakuren = player.CharacterList.Find(c => c.characterType == CharacterType.BYAKUREN);
        // Byakuren gets a companion item prefab so that it can be dropped when replaced; its 40
        // ammo is what the dropped item should carry.
        byakuren.characterPowerUp = PlayerRig.ItemPrefab(PowerUpType.BYAKUREN_YUKKURI, 100f);
        byakuren.character.GetComponent<ByakurenWeapon>().currentAmmo = 40f;
        MarisaWeapon marisa = player.CharacterList.Find(c => c.characterType == CharacterType.MARISA).character.GetComponent<MarisaWeapon>();
        // Marisa starts at zero, so the 60 checked afterwards can only come from the companion's
        // value.
        marisa.currentAmmo = 0f;
        PowerUp companion = PlayerRig.Item(PowerUpType.MARISA_YUKKURI, 60f, new Vector3(0f, 0f, 1f));
        FrameLoop.Run(3);
        Assert.True(companion, "a companion outside the team waits for the Action key");

        PressAction();

        Assert.Equal(CharacterType.MARISA, player.secondChar);
        Assert.Equal(60f, marisa.currentAmmo);
        Assert.False(companion);
        Assert.Equal(0f, byakuren.character.GetComponent<ByakurenWeapon>().currentAmmo);
        // The companion is destroyed at this point, so the only PowerUp left is the one dropped
        // for Byakuren.
        PowerUp dropped = Object.FindObjectOfType<PowerUp>();
        Assert.Equal(PowerUpType.BYAKUREN_YUKKURI, dropped.type);
        Assert.Equal(40f, dropped.value);
    }

    [Fact]
    public void ActionAtTheLakeOpensTheMap()
    {
        TransportLake lake = Lake();
        FrameLoop.Run(3);
        // The 4×2×4 trigger around the origin contains the player, which makes the lake ready.
        Assert.True(lake.isLakeReadyToUse);

        PressAction();

        Assert.Equal(1, lakeUsed);
    }

    [Fact]
    public void ActionInAMissionTriggerCompletesTheMissionBeforeTheLake()
    {
        Lake();
        GameObject target = new GameObject("Target");
        target.AddComponent<BoxCollider>().isTrigger = true;
        // A 3×3×3 trigger at the origin covers where the player stands.
        target.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
        Mission_Action mission = new GameObject("Mission_Action").AddComponent<Mission_Action>();
        mission.target = target;
        MissionSystem missions = MissionSystem.instance();
        // Inserted at index 0, the mission comes first in the list; after it completes, missionPtr
        // is expected to be 1.
        missions.missionList.Insert(0, mission);
        FrameLoop.Run(3);
        Assert.True(missions.needAction);

        PressAction();

        Assert.Equal(1, missions.missionPtr);
        // The lake proxy was never called, so the mission took the Action press instead of the
        // lake.
        Assert.Equal(0, lakeUsed);
    }

    /// <summary>
    /// This counter belongs to the test instance, so it starts at zero in each fact.
    /// </summary>
    int lakeUsed;

    /// <summary>The lake around the player; its proxy (UI_MapContent.ShowCanvas in a level) counts uses.</summary>
    TransportLake Lake()
    {
        TransportLake lake = new GameObject("Lake").AddComponent<TransportLake>();
        BoxCollider water = lake.gameObject.AddComponent<BoxCollider>();
        water.isTrigger = true;
        water.size = new Vector3(4f, 2f, 4f);
        // Replacing the proxy with a counter lets the test see each use of the lake without any
        // map UI.
        lake.lakeProxy = () => lakeUsed++;
        return lake;
    }
}
