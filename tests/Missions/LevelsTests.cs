using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelsTests : GameTest
{
    int tutorialsClosed;

    /// <summary>The level's missions in their order; each is done when the test says so.</summary>
    static Mission[] Chain(MissionSystem system, int count)
    {
        Mission[] missions = new Mission[count];
        for (int i = 0; i < count; i++)
        {
            missions[i] = MissionsRig.Mission<Mission>("Mission" + i);
            system.missionList.Add(missions[i]);
        }
        return missions;
    }

    static AIAgent[] Wave(int count, float z)
    {
        AIAgent[] wave = new AIAgent[count];
        for (int i = 0; i < count; i++) wave[i] = Rigs.Enemy(new Vector3(60 + 3 * i, 0, z));
        return wave;
    }

    /// <summary>Runs the game for the given real seconds, closing each tutorial page that opens with Action.</summary>
    void Play(float seconds)
    {
        float end = Time.unscaledTime + seconds;
        while (Time.unscaledTime < end)
        {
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
        Assert.Same(mission, system.missionList[system.missionPtr]);
        mission.MissionComplete();
        Play(0.05f);
    }

    static bool Spawned(AIAgent[] wave, PlayerSystem player)
    {
        foreach (AIAgent a in wave)
            if (!a.gameObject.activeSelf || a.currentCommand != AiCommand.AttackTarget || a.targetUnit != player.thisUnit) return false;
        return true;
    }

    static bool Hidden(AIAgent[] wave)
    {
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
        level.blocker3.SetActive(false);
        level.magicWall2 = MissionsRig.Wall(10); level.magicWall3 = MissionsRig.Wall(20); level.magicWall4 = MissionsRig.Wall(30);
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
        go.SetActive(true);

        FrameLoop.Step();
        Assert.True(Hidden(level.waveBomb1) && Hidden(level.wave1) && Hidden(level.waveTenshi1));
        Assert.Equal(ArmorType.INVULNERABLE, level.bridgeSwitch.armorType);
        Assert.False(bridge.lt.enabled);
        Assert.False(player.enableSwitch);
        Assert.Equal(0f, hud.uiChar.GetComponent<CanvasGroup>().alpha);

        FrameLoop.RunSeconds(1.1f);   // the move tutorial opens a second after the first mission starts
        Assert.Equal(0f, Time.timeScale);
        Assert.True(tutorials.moveTutorial.gameObject.activeSelf && tutorials.Mask.activeSelf);
        Assert.False(player.enableControl);
        Play(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(player.enableControl);

        Complete(system, m[0]);
        Complete(system, m[1]);
        Assert.False(level.blocker1.activeSelf);
        Play(1.5f);
        Assert.Equal(1f, hud.uiChar.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[2]);
        Play(2.5f);
        Assert.Equal(1f, hud.uiPlayerBars.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[3]);
        Complete(system, m[4]);
        Assert.False(level.magicWall2.thisParticleSystem.isPlaying);
        Complete(system, m[5]);
        Assert.False(level.magicWall3.thisParticleSystem.isPlaying);
        Complete(system, m[6]);
        Assert.False(level.blocker2.activeSelf);
        Complete(system, m[7]);
        Assert.True(Hidden(level.waveBomb1));
        Play(2.6f);
        Assert.True(Spawned(level.waveBomb1, player));
        Assert.Equal(1f, hud.uiBomb.GetComponent<CanvasGroup>().alpha);
        Complete(system, m[8]);
        Assert.False(level.magicWall4.thisParticleSystem.isPlaying);
        Complete(system, m[9]);
        Assert.Equal(ArmorType.NORMAL, level.bridgeSwitch.armorType);
        Assert.True(bridge.lt.enabled && bridge.ps.isPlaying && player.enableSwitch);
        Complete(system, m[10]);
        Assert.False(level.magicWall5.thisParticleSystem.isPlaying);
        Assert.True(level.Trigger1.activeSelf && level.Trigger2.activeSelf && hud.uiPoint.pointCount.gameObject.activeSelf);
        Complete(system, m[11]);
        Assert.True(level.magicWall6.thisParticleSystem.isPlaying && level.blocker3.activeSelf);
        Assert.True(level.movePlatformAnimator.GetCurrentAnimatorStateInfo(0).IsName("MovePlatformMoving"));

        Play(2 + 2.5f + 0.1f);   // mission6spawn: wave 1 at 2 s, seen 2.5 s later
        Assert.True(Spawned(level.wave1, player));
        Assert.True(Hidden(level.wave2));
        Complete(system, m[12]);
        Complete(system, m[13]);
        Play(2.6f);
        Assert.True(Spawned(level.waveTenshi1, player));
        Assert.True(Hidden(level.wave2));   // the waves stop with their mission
        Complete(system, m[14]);
        Assert.False(level.magicWall7.thisParticleSystem.isPlaying);
        Complete(system, m[15]);
        Play(2.1f);
        Assert.Equal(20f, CameraSystem.instance.distanceToTarget, 2);
        Assert.Equal(45f, CameraSystem.instance.angleWithGround, 2);
        Assert.Equal(GameState.WIN, system.gameState);
        Assert.Equal(7, tutorialsClosed);
    }
}
