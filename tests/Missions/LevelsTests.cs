/*
 * Exercises the per-level scripts by wiring each one to stub missions, walls, waves and props,
 * then completing missions one by one and asserting what the level did in response. Chain fills
 * the mission system with plain missions in run order. Complete finishes the current mission and
 * steps one frame so the level reacts. Play advances real time, pressing Action on any tutorial
 * page that pauses the game and counting it. Spawned and Hidden judge waves: a hidden agent is
 * inactive, and a spawned one is active and attacking the player. Each level component is added to
 * an inactive object and switched on only after its fields are set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelsTests : GameTest
{
    /// <summary>
    /// Action presses Play made to close pausing tutorial pages. xUnit builds a new instance per
    /// test, so each test counts from zero.
    /// </summary>
    int tutorialsClosed;

    /// <summary>The level's missions in their order; each is done when the test says so.</summary>
    static Mission[] Chain(MissionSystem system, int count)
    {
        Mission[] missions = new Mission[count];
        for (int i = 0; i < count; i++)
        {
            missions[i] = MissionsRig.Mission<Mission>("Mission" + i);
            // List position is the run order, so the field mapping in each test decides which
            // level mission fires at which step.
            system.missionList.Add(missions[i]);
        }
        return missions;
    }

    static AIAgent[] Wave(int count, float z)
    {
        AIAgent[] wave = new AIAgent[count];
        // Enemies in a row along x from 60, 3 apart, at the given z. For example, Wave(2, 0) gives
        // (60,0,0) and (63,0,0).
        for (int i = 0; i < count; i++) wave[i] = Rigs.Enemy(new Vector3(60 + 3 * i, 0, z));
        return wave;
    }

    /// <summary>Runs the game for the given real seconds, closing each tutorial page that opens with Action.</summary>
    void Play(float seconds)
    {
        // Measured in unscaled time so seconds spent paused at timeScale 0 still count toward the
        // end and the loop terminates.
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end)
        {
            // A stopped timeScale is taken as an open tutorial page. E is held for one frame to
            // close it, and the Step below then runs with the key up.
            if (Time.timeScale == 0)
            {
                Input.SetKey(KeyCode.E, true);
                FrameLoop.Step();
                Input.SetKey(KeyCode.E, false);
                tutorialsClosed++;
            }
            FrameLoop.Step();
        }
    }

    /// <summary>The current mission's condition is met; the level hears of it the same frame.</summary>
    void Complete(MissionSystem system, Mission mission)
    {
        // Fails at once if the test's completion order has drifted from the system's pointer, so a
        // missing level reaction is reported at the right mission.
        Assert.Same(mission, system.missionList[system.missionPtr]);
        mission.MissionComplete();
        // The single step is the frame in which the level reacts. Asserts placed right after
        // Complete rely on it.
        FrameLoop.Step();
    }

    static bool Spawned(AIAgent[] wave, PlayerSystem player)
    {
        foreach (AIAgent a in wave)
            if (!a.gameObject.activeSelf || a.currentCommand != AiCommand.AttackTarget || a.targetUnit != player.thisUnit) return false;
        return true;
    }

    static bool Hidden(AIAgent[] wave)
    {
        // True when no agent is active, including for an empty wave.
        foreach (AIAgent a in wave) if (a.gameObject.activeSelf) return false;
        return true;
    }

    [Fact]
    public void Level1_1_opens_walls_and_ways_sends_waves_and_unlocks_the_switch_as_its_missions_go()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        UI_Controller hud = MissionsRig.Hud();
        UI_TutorialCanvas tutorials = MissionsRig.Tutorials();
        PlayerSystem player = Rigs.Player();
        // Sixteen plain missions. The lines below map them in run order onto the level's fields,
        // so m[7] is missionBomb1 and m[12] is mission6spawn.
        Mission[] m = Chain(system, 16);
        GameObject go = MissionsRig.Inactive("Level1_1");
        Level1_1 level = go.AddComponent<Level1_1>();
        level.TutorialCanvas = tutorials;
        level.mission0_5 = m[0]; level.mission1 = m[1]; level.mission1_5 = m[2]; level.mission1_6 = m[3];
        level.mission2 = m[4]; level.mission3 = m[5]; level.mission3_5 = m[6]; level.missionBomb1 = m[7];
        level.mission4 = m[8]; level.mission4_5 = m[9]; level.mission5 = m[10]; level.mission6 = m[11];
        level.mission6spawn = m[12]; level.mission7 = m[13]; level.mission8 = m[14]; level.mission9 = m[15];
        level.blocker1 = new GameObject("Blocker1");
        level.blocker2 = new GameObject("Blocker2");
        level.blocker3 = new GameObject("Blocker3");
        // Starts off because the test expects mission6 to switch it on.
        level.blocker3.SetActive(false);
        level.magicWall2 = MissionsRig.Wall(10); level.magicWall3 = MissionsRig.Wall(20); level.magicWall4 = MissionsRig.Wall(30);
        // magicWall6 is made with false, unlike its neighbours, and is later expected to be
        // playing rather than stopped.
        level.magicWall5 = MissionsRig.Wall(40); level.magicWall6 = MissionsRig.Wall(50, false); level.magicWall7 = MissionsRig.Wall(60);
        level.waveBomb1 = Wave(2, 0); level.waveTenshi1 = Wave(1, 10);
        level.wave1 = Wave(1, 20); level.wave2 = Wave(1, 30);
        level.bridgeSwitch = new GameObject("BridgeSwitch").AddComponent<Unit>();
        SwitchBridge bridge = level.bridgeSwitch.gameObject.AddComponent<SwitchBridge>();
        bridge.lt = bridge.gameObject.AddComponent<Light>();
        bridge.ps = bridge.gameObject.AddComponent<ParticleSystem>();
        level.Trigger1 = new GameObject("Trigger1");
        level.Trigger2 = new GameObject("Trigger2");
        level.Trigger1.SetActive(false);
        level.Trigger2.SetActive(false);
        level.movePlatformAnimator = new GameObject("Platform").AddComponent<Animator>();
        // Activated last, so the level's startup runs with every field already assigned.
        go.SetActive(true);

        FrameLoop.Step();
        // The first frame hides all waves, makes the switch invulnerable with its light off,
        // blocks switching and hides the character panel.
        Assert.True(Hidden(level.waveBomb1) && Hidden(level.wave1) && Hidden(level.waveTenshi1));
        Assert.Equal(ArmorType.INVULNERABLE, level.bridgeSwitch.armorType);
        Assert.False(bridge.lt.enabled);
        Assert.False(player.enableSwitch);
        Assert.Equal(0f, hud.uiChar.GetComponent<CanvasGroup>().alpha);

        FrameLoop.RunSeconds(1.1f);   // the move tutorial opens a second after the first mission starts
        Assert.Equal(0f, Time.timeScale);
        Assert.True(tutorials.moveTutorial.gameObject.activeSelf && tutorials.Mask.activeSelf);
        Assert.False(player.enableControl);
        // Play presses E once to close the page. Time then runs again and control returns.
        Play(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.enableControl);

        Complete(system, m[0]);
        Complete(system, m[1]);
        // Completing mission1 (m[1]) removes the first blocker.
        Assert.False(level.blocker1.activeSelf);
        Play(1.5f);
        // Within 1.5 s the character panel has faded in.
        Assert.Equal(1f, hud.uiChar.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[2]);
        Play(2.5f);
        // After mission1_5 the player bars fade in within 2.5 s.
        Assert.Equal(1f, hud.uiPlayerBars.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[3]);
        Complete(system, m[4]);
        Assert.False(level.magicWall2.thisParticleSystem.isPlaying);
        Complete(system, m[5]);
        Assert.False(level.magicWall3.thisParticleSystem.isPlaying);
        Complete(system, m[6]);
        Assert.False(level.blocker2.activeSelf);
        Complete(system, m[7]);
        // The bomb wave is still hidden on the frame missionBomb1 starts and has spawned by 2.6 s.
        Assert.True(Hidden(level.waveBomb1));
        Play(2.6f);
        Assert.True(Spawned(level.waveBomb1, player));
        Assert.Equal(1f, hud.uiBomb.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[8]);
        Assert.False(level.magicWall4.thisParticleSystem.isPlaying);
        Complete(system, m[9]);
        Assert.Equal(ArmorType.NORMAL, level.bridgeSwitch.armorType);
        // mission4_5 arms the bridge switch: NORMAL armor, light on, particles playing and
        // switching allowed for the player.
        Assert.True(bridge.lt.enabled && bridge.ps.isPlaying && player.enableSwitch);
        Complete(system, m[10]);
        Assert.False(level.magicWall5.thisParticleSystem.isPlaying);
        // mission5 opens wall 5, shows both triggers and turns on the point counter.
        Assert.True(level.Trigger1.activeSelf && level.Trigger2.activeSelf && hud.uiPoint.pointCount.gameObject.activeSelf);
        Complete(system, m[11]);
        // mission6 closes the way back, starting wall 6 and the third blocker, and sets the
        // platform moving.
        Assert.True(level.magicWall6.thisParticleSystem.isPlaying && level.blocker3.activeSelf);
        Assert.True(level.movePlatformAnimator.GetCurrentAnimatorStateInfo(0).IsName("MovePlatformMoving"));

        Play(2 + 2.5f + 0.1f);   // mission6spawn: wave 1 at 2 s, seen 2.5 s later
        Assert.True(Spawned(level.wave1, player));
        Assert.True(Hidden(level.wave2));
        Complete(system, m[12]);
        Complete(system, m[13]);
        // After mission7 starts, the Tenshi wave has spawned by 2.6 s.
        Play(2.6f);
        Assert.True(Spawned(level.waveTenshi1, player));
        Assert.True(Hidden(level.wave2));   // the waves stop with their mission
        Complete(system, m[14]);
        Assert.False(level.magicWall7.thisParticleSystem.isPlaying);
        Complete(system, m[15]);
        // 2.1 s after the last mission, the camera has settled to distance 20 and angle 45 and the
        // level is won.
        Play(2.1f);
        Assert.Equal(20f, CameraSystem.instance.distanceToTarget, 2);
        Assert.Equal(45f, CameraSystem.instance.angleWithGround, 2);
        Assert.Equal(GameState.WIN, system.gameState);
        // Seven tutorial pages were closed across the whole level.
        Assert.Equal(7, tutorialsClosed);
    }

    [Fact]
    public void Level0_shows_the_group_of_the_saved_progress_places_the_player_there_and_holds_everyone_a_moment()
    {
        Rigs.Systems();
        Chain(MissionsRig.Missions(), 1);
        UI_Controller hud = MissionsRig.Hud();
        PlayerSystem player = Rigs.Player();
        GameObject go = MissionsRig.Inactive("Level0");
        Level0 level = go.AddComponent<Level0>();
        // Three inactive groups. With LevelProgress 3 the test expects Group1 kept and the other
        // two destroyed.
        for (int i = 0; i < 3; i++)
        {
            GameObject group = new GameObject("Group" + i);
            group.SetActive(false);
            level.levelGroup.Add(group);
        }
        // The start marker sits under Group1 at (5,0,7). The level's own playerStartPos is a
        // separate transform that the asserts show is not used.
        Transform start = new GameObject("PlayerStartPos").transform;
        start.SetParent(level.levelGroup[1].transform, false);
        start.position = new Vector3(5, 0, 7);
        level.playerStartPos = new GameObject("DefaultStart").transform;
        GameObject[] groups = level.levelGroup.ToArray();
        PlayerData.LevelProgress = 3;
        go.SetActive(true);

        FrameLoop.Run(2);
        Assert.True(groups[1].activeSelf);
        // Unity's == null also holds for destroyed objects, which is how these checks see the
        // removed groups and marker.
        Assert.True(groups[0] == null && groups[2] == null);
        Assert.True(start == null);   // the marker goes once the player stands on it
        Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
        // While held, the minimap and mission UI are hidden, fire, switch and melee are off, and
        // the character is in MOVIE state.
        Assert.False(hud.uiMiniMap.gameObject.activeSelf || hud.uiMission.gameObject.activeSelf);
        Assert.False(player.enableFire || player.enableSwitch || player.enableMelee);
        Assert.Equal(CharacterSystem.PlayerState.MOVIE, player.GetCurrCharacter().currentPlayerState);

        FrameLoop.RunSeconds(level.waitToPlay);
        // After waitToPlay the pause count is back to 0 and the character can move again.
        Assert.Equal(0, UnitManger.instance.pauseCount);
        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, player.GetCurrCharacter().currentPlayerState);
    }

    [Fact]
    public void Level2_1_sends_its_runner_along_one_of_its_two_paths_when_the_mission_starts()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        Rigs.Player();
        Mission[] m = Chain(system, 1);
        AIAgent runner = Rigs.Enemy(new Vector3(0, 0, 30));
        GameObject go = MissionsRig.Inactive("Level2_1");
        Level2_1 level = go.AddComponent<Level2_1>();
        level.mission1 = m[0];
        level.agent = runner;
        // Two three-point paths told apart by z: 40 for the first list, 50 for the second.
        for (int i = 0; i < 3; i++)
        {
            level.wayPointTransformList1.Add(new GameObject("A" + i).transform);
            level.wayPointTransformList1[i].position = new Vector3(i, 0, 40);
            level.wayPointTransformList2.Add(new GameObject("B" + i).transform);
            level.wayPointTransformList2[i].position = new Vector3(-i, 0, 50);
        }
        go.SetActive(true);

        FrameLoop.Step();
        Assert.Equal(AiCommand.ForceMoveAlongPath, runner.currentCommand);
        // The level may pick either path, so the expected list is chosen by the first waypoint's
        // z, and then every point must match in order.
        List<Transform> path = runner.waypoints[0].z == 40 ? level.wayPointTransformList1 : level.wayPointTransformList2;
        Assert.Equal(path.ConvertAll(t => t.position), runner.waypoints);
    }

    [Fact]
    public void Level3_1_opens_its_walls_sends_timed_waves_and_the_wolf_and_opens_the_eye_wall_with_the_key()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        MissionsRig.Hud();
        PlayerSystem player = Rigs.Player();
        Mission[] m = Chain(system, 4);
        GameObject go = MissionsRig.Inactive("Level3_1");
        Level3_1 level = go.AddComponent<Level3_1>();
        level.mission1 = m[0]; level.mission2 = m[1]; level.mission3 = m[2]; level.mission4 = m[3];
        level.magicWall1 = MissionsRig.Wall(10);
        level.magicWall2 = MissionsRig.Wall(20, false);
        // magicWal4 is the level's field name as it stands.
        level.magicWal4 = MissionsRig.Wall(30);
        level.magicWallNotice = MissionsRig.Dialogue(new GameObject("Notice"), "Kill three.");
        level.mission2Wave1 = Wave(1, 0);
        level.mission2Wave2 = Wave(1, 10);
        level.wave1Time = 1;
        // The waves come at 1 s and 3 s into mission2. Play adds 1.5 s to each to see the spawn.
        level.wave2Time = 3;
        level.mission3Agent = Rigs.Enemy(new Vector3(-30, 0, 0));
        GameObject key = new GameObject("Key");
        key.AddComponent<FollowTarget>();
        key.AddComponent<ParticleSystem>();
        // The player carries the key. mission4 is expected to take it and send it to magicWal4.
        player.missionObject = key;
        go.SetActive(true);

        FrameLoop.Step();
        Assert.True(Hidden(level.mission2Wave1) && !level.mission3Agent.gameObject.activeSelf);
        Complete(system, m[0]);
        Assert.False(level.magicWall1.thisParticleSystem.isPlaying || level.magicWallNotice.gameObject.activeSelf);
        Play(0.05f);
        Assert.True(level.magicWall2.thisParticleSystem.isPlaying);
        // 0.05 + 2.5 = 2.55 s into mission2, past 1 + 1.5 for the first wave but short of 3 + 1.5
        // for the second.
        Play(1 + 1.5f);
        Assert.True(Spawned(level.mission2Wave1, player));
        Assert.True(Hidden(level.mission2Wave2));
        // Now 4.55 s in, past the 4.5 s by which the second wave should be visible.
        Play(2);
        Assert.True(Spawned(level.mission2Wave2, player));

        Complete(system, m[1]);
        Play(6.4f);
        // The wolf is still inactive 6.4 s into mission3 and has spawned by 6.6 s.
        Assert.False(level.mission3Agent.gameObject.activeSelf);
        Play(0.2f);
        Assert.True(Spawned(new[] { level.mission3Agent }, player));
        Complete(system, m[2]);
        Assert.False(level.magicWall2.thisParticleSystem.isPlaying);

        Complete(system, m[3]);
        Assert.Null(player.missionObject);
        Assert.Same(level.magicWal4.transform, key.GetComponent<FollowTarget>().targetTransform);
        Play(2.6f);
        Assert.False(level.magicWal4.thisParticleSystem.isPlaying);
        // The key settles within 0.5 units of a point 4 units above the wall.
        Assert.True((key.transform.position - (level.magicWal4.transform.position + new Vector3(0, 4, 0))).magnitude < 0.5f);
        Play(4);
        // Four seconds later the key object has been destroyed.
        Assert.True(key == null);
    }

    [Fact]
    public void Level1_2_switches_its_walls_repairs_the_ship_under_waves_and_sails_off_unlocking_Cirno()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        UI_Controller hud = MissionsRig.Hud();
        UI_TutorialCanvas tutorials = MissionsRig.Tutorials();
        PlayerSystem player = Rigs.Player();
        // Built inactive so all its parts are attached before its own startup runs on SetActive.
        GameObject piece = MissionsRig.Inactive("MagicPiece");
        piece.AddComponent<Rigidbody>();
        new GameObject("Light", typeof(Light)).transform.SetParent(piece.transform, false);
        PowerUp powerUp = piece.AddComponent<PowerUp>();
        powerUp.type = PowerUpType.PIECE;
        piece.AddComponent<UI_MiniMapMark>().miniMapMark = Rigs.Prefab("PieceMark", typeof(RectTransform));
        piece.SetActive(true);
        Mission[] m = Chain(system, 6);
        // The Picked mission runs seventh: six plain missions come before it and three after.
        Mission_Picked pick = MissionsRig.Mission<Mission_Picked>("Picked");
        pick.targetList.Add(piece);
        system.missionList.Add(pick);
        Mission[] last = Chain(system, 3);
        GameObject go = MissionsRig.Inactive("Level1_2");
        Level1_2 level = go.AddComponent<Level1_2>();
        level.TutorialCanvas = tutorials;
        level.mission1 = m[0]; level.mission2 = m[1]; level.mission3 = m[2];
        level.mission4 = m[3]; level.mission5 = m[4]; level.mission6 = m[5];
        level.mission7 = pick; level.mission7_4 = last[0]; level.mission7_5 = last[1]; level.mission8 = last[2];
        MagicWall[] walls = new MagicWall[6];
        // Six walls at x = 10 to 60, all made with false.
        for (int i = 0; i < 6; i++) walls[i] = MissionsRig.Wall(10 + 10 * i, false);
        level.magicWall1 = walls[0]; level.magicWall2 = walls[1]; level.magicWall3 = walls[2];
        level.magicWall4 = walls[3]; level.magicWall5 = walls[4]; level.magicWall6 = walls[5];
        level.dropListLevel1_2 = new GameObject("Drops").AddComponent<ItemDropEnableList>();
        level.wavePiece1 = Wave(1, 0);
        level.wave1 = Wave(1, 10);
        level.byakurenPreDialogueTrigger = new GameObject("ByakurenPre").AddComponent<DialogueTrigger>();
        level.byakurenDialogueTrigger = new GameObject("Byakuren").AddComponent<DialogueTrigger>();
        level.Level1_2ShipAnim = new GameObject("Ship").AddComponent<Animator>();
        level.Level1_2CamAnim = new GameObject("ShipCamera").AddComponent<Animator>();
        level.ByakurenAnim = new GameObject("ByakurenModel").AddComponent<Animator>();
        level.ByakurenAnim.transform.position = new Vector3(100, 0, 18);
        level.ByakurenFix = level.ByakurenAnim.gameObject.AddComponent<ParticleSystem>();
        level.GroupList = new[] { new GameObject("Crew") };
        go.SetActive(true);

        FrameLoop.Step();
        Assert.False(level.GroupList[0].activeSelf);
        Assert.True(Hidden(level.wavePiece1) && Hidden(level.wave1));
        Assert.Equal(0f, hud.uiMagicPieces.GetComponent<CanvasGroup>().alpha);

        // Wall 1 is started by hand so the test can see mission1 stop it.
        walls[0].Activate();
        Complete(system, m[0]);
        Assert.False(walls[0].thisParticleSystem.isPlaying);
        Play(0.05f);
        Assert.True(walls[0].thisParticleSystem.isPlaying);   // mission 2 closes it behind the player
        Complete(system, m[1]);
        Assert.False(walls[0].thisParticleSystem.isPlaying);
        Play(0.05f);
        Assert.True(walls[2].thisParticleSystem.isPlaying);
        Complete(system, m[2]);
        Complete(system, m[3]);
        Assert.False(walls[2].thisParticleSystem.isPlaying);
        // mission4 stops wall 3 and enables the CIRNO_YUKKURI drop.
        Assert.True(level.dropListLevel1_2.CIRNO_YUKKURI);
        Play(2.1f);
        // This count is on a new test instance, so it starts at zero.
        Assert.Equal(1, tutorialsClosed);   // the change-character tutorial
        Complete(system, m[4]);

        Play(0.05f);
        // mission6 starts wall 6 and the repair particles and puts the Byakuren model into its
        // Rest state.
        Assert.True(walls[5].thisParticleSystem.isPlaying && level.ByakurenFix.isPlaying);
        Assert.True(level.ByakurenAnim.GetCurrentAnimatorStateInfo(0).IsName("Rest") || level.ByakurenAnim.GetNextAnimatorStateInfo(0).IsName("Rest"));
        Play(2 + 2.5f + 0.1f);
        Assert.True(Spawned(level.wave1, player));
        Assert.Equal(Quaternion.LookRotation(new Vector3(12, 0, 0)), level.ByakurenAnim.transform.rotation);   // faces the ship
        Complete(system, m[5]);
        Assert.False(walls[5].thisParticleSystem.isPlaying || level.ByakurenFix.isPlaying);
        // Completing mission6 stops the wall and repair effects and leaves the ship animator
        // enabled in its Fixed state.
        Assert.True(level.Level1_2ShipAnim.enabled && level.Level1_2ShipAnim.GetCurrentAnimatorStateInfo(0).IsName("Fixed"));

        Complete(system, pick);
        Play(2.6f);
        Assert.True(Spawned(level.wavePiece1, player));
        // After the pick mission, the piece wave spawns and the magic pieces panel fades in within
        // 2.6 s.
        Assert.Equal(1f, hud.uiMagicPieces.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(2, tutorialsClosed);   // the magic piece tutorial
        Complete(system, last[0]);
        // mission7_4 sets the pre-dialogue trigger's distance to 5, and mission7_5 sets the main
        // trigger's distance to 3.
        Assert.Equal(5f, level.byakurenPreDialogueTrigger.triggerDistance);
        Complete(system, last[1]);
        Assert.Equal(3f, level.byakurenDialogueTrigger.triggerDistance);

        // Cirno is removed first, so the Contains check proves mission8 added it.
        PlayerData.allowCharacterList.Remove(CharacterType.CIRNO);
        Complete(system, last[2]);
        Assert.Contains(CharacterType.CIRNO, PlayerData.allowCharacterList);
        Assert.Equal(6f, hud.uiReport.delayTime);
        Play(2.1f);
        Assert.True(level.Level1_2ShipAnim.GetCurrentAnimatorStateInfo(0).IsName("Go") && level.Level1_2CamAnim.GetCurrentAnimatorStateInfo(0).IsName("Go"));
        Assert.False(level.ByakurenAnim.gameObject.activeSelf || CameraSystem.instance.enabled);
        // The ship and camera play Go, the model and camera system turn off, the player is moved
        // to (-1000,0,0) and the crew group shows.
        Assert.Equal(new Vector3(-1000, 0, 0), player.transform.position);
        Assert.True(level.GroupList[0].activeSelf);
    }

    [Fact]
    public void Level1_3_turns_the_escort_loose_on_the_protect_mission_walks_it_to_the_switch_and_unlocks_Reisen()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        UI_Controller hud = MissionsRig.Hud();
        PlayerSystem player = Rigs.Player();
        Mission[] m = Chain(system, 10);
        GameObject go = MissionsRig.Inactive("Level1_3");
        Level1_3 level = go.AddComponent<Level1_3>();
        level.mission1 = m[0]; level.mission2 = m[1]; level.mission3 = m[2]; level.mission4 = m[3]; level.mission5 = m[4];
        level.missionSpawn1 = m[5]; level.missionSurvival1 = m[6]; level.missionProtect1 = m[7];
        level.missionEye = m[8]; level.mission6 = m[9];
        level.magicWall1 = MissionsRig.Wall(10); level.magicWall2 = MissionsRig.Wall(20);
        level.magicWall3 = MissionsRig.Wall(30); level.magicWall4 = MissionsRig.Wall(40, false);
        level.magicWallEye = MissionsRig.Wall(50);
        level.dropListLevel1_3 = new GameObject("Drops").AddComponent<ItemDropEnableList>();
        level.waveSpawn1 = Wave(1, 0);
        level.wave1 = Wave(1, 10);
        // The escort starts 4 units from the point it is later sent to, (20,0,18).
        level.protectAgent = Rigs.Enemy(new Vector3(20, 0, 14));
        level.protectAgent.gameObject.AddComponent<NPCNeutral>();
        level.TriggerList = new[] { new GameObject("RouteTrigger") };
        level.TriggerList[0].SetActive(false);
        GameObject key = new GameObject("Key");
        key.AddComponent<FollowTarget>();
        key.AddComponent<ParticleSystem>();
        player.missionObject = key;
        go.SetActive(true);

        FrameLoop.Step();
        Unit escort = level.protectAgent.thisUnit;
        // On the first frame the level parks the escort: invulnerable, a creep, and with its agent
        // disabled.
        Assert.Equal(ArmorType.INVULNERABLE, escort.armorType);
        Assert.Equal(UnitForce.CREEP, escort.unitForce);
        Assert.False(level.protectAgent.enabled);

        Complete(system, m[0]);
        Complete(system, m[1]);
        Complete(system, m[2]);
        // Missions 1 to 3 stop walls 1 to 3. mission4 starts wall 4 and mission5 stops it.
        Assert.False(level.magicWall1.thisParticleSystem.isPlaying || level.magicWall2.thisParticleSystem.isPlaying || level.magicWall3.thisParticleSystem.isPlaying);
        Complete(system, m[3]);
        Assert.True(level.magicWall4.thisParticleSystem.isPlaying);
        Complete(system, m[4]);
        Assert.False(level.magicWall4.thisParticleSystem.isPlaying);
        Complete(system, m[5]);
        // missionSpawn1 enables the REISEN_YUKKURI drop and sends its wave, and the survival
        // mission sends its own wave.
        Assert.True(level.dropListLevel1_3.REISEN_YUKKURI);
        Play(2 + 2.5f + 0.1f);
        Assert.True(Spawned(level.waveSpawn1, player));
        Assert.True(Spawned(level.wave1, player));   // the survival mission's first wave
        // A creep beside the parked escort sees the player and alerts it, still a creep.
        AIAgent guard = Rigs.Enemy(new Vector3(20, 0, 11));
        player.transform.position = new Vector3(20, 0, 4);
        Play(0.1f);
        Assert.Same(player.thisUnit, level.protectAgent.targetUnit);
        // The guard is removed so it cannot drive the escort's targeting in the checks that
        // follow.
        Object.Destroy(guard.gameObject);
        Complete(system, m[6]);

        Play(0.05f);
        Assert.Equal(ArmorType.NORMAL, escort.armorType);
        Assert.Equal(UnitForce.NEUTRAL, escort.unitForce);
        // The protect mission frees the escort: NORMAL armor, neutral force, agent on, route
        // trigger shown, following the player.
        Assert.True(level.protectAgent.enabled && level.TriggerList[0].activeSelf);
        Assert.Same(player.thisUnit, level.protectAgent.GetComponent<NPCNeutral>().followTarget);
        Play(3);   // beside the player it drops the player, no longer its enemy, as its target
        Assert.NotSame(player.thisUnit, level.protectAgent.targetUnit);
        Complete(system, m[7]);
        Assert.Equal(ArmorType.INVULNERABLE, escort.armorType);
        Assert.Equal(AiCommand.ForcedMove, level.protectAgent.currentCommand);
        // The protect mission ends with the escort invulnerable and force-moved to (20,0,18).
        Assert.Equal(new Vector3(20, 0, 18), level.protectAgent.targetPoint);
        Play(5);
        Assert.True(level.protectAgent == null);   // reached the switch, cast, gone

        Complete(system, m[8]);
        // missionEye takes the key, and 2.6 s later the eye wall has stopped.
        Assert.Null(player.missionObject);
        Play(2.6f);
        Assert.False(level.magicWallEye.thisParticleSystem.isPlaying);
        // Reisen is removed first, so the Contains check proves mission6 added it.
        PlayerData.allowCharacterList.Remove(CharacterType.REISEN);
        Complete(system, m[9]);
        Assert.Contains(CharacterType.REISEN, PlayerData.allowCharacterList);
        Assert.Equal(3f, hud.uiReport.delayTime);
        Play(2.1f);
        Assert.Equal(3f, CameraSystem.instance.distanceToTarget, 2);
        Assert.Equal(8f, CameraSystem.instance.angleWithGround, 2);
        // Two seconds after mission6 the camera has closed in to distance 3, angle 8 and a target
        // height offset of 2.2.
        Assert.Equal(2.2f, CameraSystem.instance.cameraTargetOffset.y, 2);
    }
}
