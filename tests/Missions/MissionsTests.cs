/*
 * Checks the mission system itself. One test runs eight mission types in order, each ending on its
 * own condition, through to a saved win. Others cover targets gone before a mission starts and a
 * protected unit dying. Add creates a mission through the rig and appends it, so list order is run
 * order. WalkTo teleports a unit and runs three frames so distance checks can see it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MissionsTests : GameTest
{
    static T Add<T>(MissionSystem system, string name) where T : Mission
    {
        T mission = MissionsRig.Mission<T>(name);
        system.missionList.Add(mission);
        return mission;
    }

    static void WalkTo(Component unit, Vector3 position)
    {
        unit.transform.position = position;
        FrameLoop.Run(3);
    }

    [Fact]
    public void Eight_missions_run_in_order_each_done_on_its_own_condition_and_the_last_wins_and_saves()
    {
        // Clears saved data so the values read back from SaveLoad at the end can only come from
        // this run's win.
        ClearDataFolder();
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        system.currentLevel = 2;
        // PlayerData.LevelProgress is set to 1 later, yet the save is expected to read 3, which
        // equals nextLevel.
        system.nextLevel = 3;
        AIAgent foe = Rigs.Enemy(new Vector3(60, 0, 0));
        foe.gameObject.AddComponent<UnitDeath>();
        MissionsRig.Marked(foe.gameObject);
        GameObject item = new GameObject("Yukkuri");
        MissionsRig.Marked(item);
        AIAgent escort = Rigs.Enemy(new Vector3(-10, 0, 0));
        // The escort is put on the neutral layer and force so the Protect mission's target is not
        // hostile.
        escort.gameObject.layer = Rigs.NeutralLayer;
        escort.thisUnit.unitForce = UnitForce.NEUTRAL;
        MissionsRig.Hud();
        MissionsRig.DialogueUi();
        PlayerSystem player = Rigs.Player();

        var kill = Add<Mission_Kill>(system, "Kill");
        kill.targetList.Add(foe.gameObject);
        kill.miniMapMark = Rigs.Prefab("KillMark", typeof(RectTransform));
        var collect = Add<Mission_Collect>(system, "Collect");
        collect.itemNumber = 2;
        var survive = Add<Mission_Survival>(system, "Survival");
        survive.survivalTimer = 1;
        var explore = Add<Mission_Explore>(system, "Explore");
        explore.target = MissionsRig.Place("Gate", new Vector3(0, 1, 20));
        var action = Add<Mission_Action>(system, "Action");
        action.target = MissionsRig.Place("Key", new Vector3(0, 1, -20));
        var dialog = Add<Mission_Dialog>(system, "Dialog");
        GameObject npc = new GameObject("Mystia");
        npc.transform.position = new Vector3(20, 0, 0);
        dialog.setDialogue = MissionsRig.Dialogue(npc, "Hello.", "Bye.");
        npc.AddComponent<DialogueTrigger>().triggerDistance = 3;
        var picked = Add<Mission_Picked>(system, "Picked");
        picked.targetList.Add(item);
        picked.miniMapMark = Rigs.Prefab("PickMark", typeof(RectTransform));
        var protect = Add<Mission_Protect>(system, "Protect");
        protect.targetUnit = escort.gameObject;
        protect.targetPosition = MissionsRig.Place("Ship", new Vector3(-20, 1, 0));

        FrameLoop.Run(3);
        Assert.Equal(0, system.missionPtr);
        // A null attacker and 10000 ranged damage kill the foe, and the Kill mission gives way to
        // Collect within two frames.
        DamageSystem.UnitDamageTarget(null, foe.thisUnit, DamageType.Ranged, 10000, 0, foe.transform.position);
        FrameLoop.Run(2);
        Assert.Same(collect, system.missionList[system.missionPtr]);

        player.missionItemGet = 1;
        FrameLoop.Run(2);
        // extraMessage reads "(got / needed)", here one of the two items.
        Assert.Equal("(1 / 2)", collect.extraMessage);
        player.missionItemGet = 2;
        FrameLoop.Run(2);
        Assert.Same(survive, system.missionList[system.missionPtr]);
        // Reaching 2 ends Collect and resets the player's item count to 0.
        Assert.Equal(0, player.missionItemGet);

        FrameLoop.RunSeconds(0.5f);
        Assert.Same(survive, system.missionList[system.missionPtr]);
        FrameLoop.RunSeconds(0.6f);
        // With survivalTimer 1, the mission holds at 0.5 s and has ended by 1.1 s.
        Assert.Same(explore, system.missionList[system.missionPtr]);

        WalkTo(player, new Vector3(0, 0, 20));
        Assert.Same(action, system.missionList[system.missionPtr]);

        WalkTo(player, new Vector3(0, 0, -20));
        Assert.Same(action, system.missionList[system.missionPtr]);
        // At the action target the system sets needAction. Pressing E ends the mission and clears
        // both needAction and checkAction.
        Assert.True(system.needAction);
        Input.SetKey(KeyCode.E, true);
        FrameLoop.Run(3);
        Input.SetKey(KeyCode.E, false);
        Assert.Same(dialog, system.missionList[system.missionPtr]);
        Assert.False(system.needAction || system.checkAction);

        // Two units from the speaker at x = 20, inside triggerDistance 3. Five seconds covers both
        // lines.
        WalkTo(player, new Vector3(18, 0, 0));
        Assert.Same(dialog, system.missionList[system.missionPtr]);
        FrameLoop.RunSeconds(5);
        Assert.Same(picked, system.missionList[system.missionPtr]);

        // Destroying the marked item counts as picking it up.
        Object.Destroy(item);
        FrameLoop.Run(2);
        Assert.Same(protect, system.missionList[system.missionPtr]);

        // These values are set just before the win so the save checks below can find them.
        PlayerData.LevelProgress = 1;
        PlayerData.Point = 123;
        PlayerData.tempPiece.Add(4);
        if (!PlayerData.allowCharacterList.Contains(CharacterType.REISEN)) PlayerData.allowCharacterList.Add(CharacterType.REISEN);
        if (!PlayerData.unlockCharacterList.Contains(CharacterType.MYSTIA)) PlayerData.unlockCharacterList.Add(CharacterType.MYSTIA);
        FrameLoop.Step();   // the mission hooks its place on its first frame
        WalkTo(escort, new Vector3(-20, 0, 0));
        Assert.Equal(GameState.WIN, system.gameState);
        Assert.Equal(3, SaveLoad.GetLevelProgress());
        Assert.Equal(123f, SaveLoad.GetPoint());
        Assert.True(SaveLoad.GetPiece(4));
        Assert.Contains(CharacterType.REISEN, SaveLoad.GetIkuSystemListData(true));
        Assert.Contains(CharacterType.MYSTIA, SaveLoad.GetIkuSystemListData(false));
        Assert.Equal(ArmorType.INVULNERABLE, player.thisUnit.armorType);   // everyone paused
    }

    /// <summary>Destroys gone, then builds the mission system with one mission of type T; item carries a mark.</summary>
    static T WithTargetGoneBeforeStart<T>(GameObject gone, GameObject item) where T : Mission
    {
        // Unity finishes Destroy at the end of a frame, so the step ensures the target is truly
        // gone before the mission system exists.
        Object.Destroy(gone);
        FrameLoop.Step();
        MissionSystem system = MissionsRig.Missions();
        MissionsRig.Marked(item);
        MissionsRig.Hud();
        Rigs.Player();
        return Add<T>(system, typeof(T).Name);
    }

    [Fact]
    public void A_kill_target_destroyed_before_the_mission_starts_is_dropped()
    {
        Rigs.Systems();
        AIAgent foe = Rigs.Enemy(new Vector3(60, 0, 0));
        GameObject gone = Rigs.Enemy(new Vector3(40, 0, 0)).gameObject;
        var kill = WithTargetGoneBeforeStart<Mission_Kill>(gone, foe.gameObject);
        kill.targetList.AddRange(new[] { gone, foe.gameObject });
        kill.miniMapMark = Rigs.Prefab("KillMark", typeof(RectTransform));
        FrameLoop.Run(3);
        // The destroyed target is dropped from the count, leaving "(0 / 1)" for the living foe.
        Assert.Equal("(0 / 1)", kill.extraMessage);
    }

    [Fact]
    public void A_picked_target_gone_before_the_mission_starts_counts_as_picked()
    {
        Rigs.Systems();
        GameObject gone = new GameObject("Gone"), item = new GameObject("Yukkuri");
        var picked = WithTargetGoneBeforeStart<Mission_Picked>(gone, item);
        picked.targetList.AddRange(new[] { gone, item });
        picked.miniMapMark = Rigs.Prefab("PickMark", typeof(RectTransform));
        FrameLoop.Run(3);
        // The gone object counts as already picked, giving "(1 / 2)".
        Assert.Equal("(1 / 2)", picked.extraMessage);
    }

    [Fact]
    public void The_protected_unit_dying_loses_the_level_after_the_delay()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        AIAgent escort = Rigs.Enemy(new Vector3(-10, 0, 0));
        escort.gameObject.AddComponent<UnitDeath>();
        Rigs.Player();
        var protect = Add<Mission_Protect>(system, "Protect");
        protect.targetUnit = escort.gameObject;
        protect.targetPosition = MissionsRig.Place("Ship", new Vector3(-20, 1, 0));
        // With missionFailedDelay 1, the level is still running 0.5 s after the death and is lost
        // by 1.1 s, and the pointer stays on the Protect mission.
        protect.missionFailedDelay = 1;
        FrameLoop.Run(3);

        DamageSystem.UnitDamageTarget(null, escort.thisUnit, DamageType.Ranged, 10000, 0, escort.transform.position);
        FrameLoop.RunSeconds(0.5f);
        Assert.Equal(GameState.RUN, system.gameState);
        FrameLoop.RunSeconds(0.6f);
        Assert.Equal(GameState.LOSE, system.gameState);
        Assert.Equal(0, system.missionPtr);
    }
}
