/*
 * Checks the mission props: the magic wall, the trap and creep-group triggers, the ice road, and
 * several small NPC and follow scripts. Each test builds its objects by hand or through Rigs and
 * MissionsRig, advances FrameLoop, and checks collider, renderer, status and command state.
 * Scripts that need fields are often added to an object made inactive, filled in, then activated,
 * so they start with their references already set. Unity's null equality is used to check that an
 * object or component has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScenePropsTests : GameTest
{
    /// <summary>A hidden trigger box at z that the given script listens to.</summary>
    static GameObject TriggerBox(float z)
    {
        GameObject go = new GameObject("Trigger");
        go.transform.position = new Vector3(0, 1, z);
        // The renderer lets a test check that the listening script hides the box.
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    [Fact]
    public void MagicWall_stuns_pushes_back_and_hurts_the_player_who_runs_into_it()
    {
        Rigs.Systems();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        PlayerSystem player = Rigs.Player();
        Unit unit = player.thisUnit;
        MagicWall wall = MissionsRig.Wall(3);
        FrameLoop.Run(5);
        // Summing hp and dp makes the damage check hold however the hit is split between the two
        // pools.
        float before = unit.GetHp() + unit.GetDp();

        // Moving the player to z 2.2 is what brings it into the wall; two frames give the contact
        // time to register.
        player.transform.position = new Vector3(0, 0, 2.2f);
        FrameLoop.Run(2);

        Assert.True(unit.IsUnderEffectOf(UnitStatusAttrib.Stun));
        // A negative z velocity means the push sends the player back the way it came.
        Assert.True(player.GetComponent<Rigidbody>().velocity.z < -4f, "pushed away from the wall");
        Assert.Equal(before - wall.damageValue, unit.GetHp() + unit.GetDp(), 3);
        // Half a second later the stun has worn off and the push has carried the player below z
        // 2.2.
        FrameLoop.RunSeconds(0.5f);
        Assert.False(unit.IsUnderEffectOf(UnitStatusAttrib.Stun));
        Assert.True(player.transform.position.z < 2.2f);
    }

    [Fact]
    public void A_wall_switched_off_no_longer_knocks_and_stops_blocking_after_its_delay()
    {
        Rigs.Systems();
        new GameObject("AudioManager").AddComponent<AudioManager>();
        PlayerSystem player = Rigs.Player();
        MagicWall wall = MissionsRig.Wall(3);
        FrameLoop.Run(5);
        Collider wallCollider = wall.GetComponent<Collider>();

        // Switching off stops the particles at once, but the collider stays on until delayTime has
        // passed.
        wall.Deactivate();
        Assert.False(wall.thisParticleSystem.isPlaying);
        player.transform.position = new Vector3(0, 0, 2.2f);
        FrameLoop.Run(2);
        Assert.False(player.thisUnit.IsUnderEffectOf(UnitStatusAttrib.Stun));
        Assert.True(wallCollider.enabled);
        FrameLoop.RunSeconds(wall.delayTime);
        Assert.False(wallCollider.enabled);
        Assert.False(wall.GetComponent<NavMeshObstacle>().enabled);

        // Switching back on restores the collider and particles at once, with no delay.
        wall.Activate();
        Assert.True(wallCollider.enabled && wall.thisParticleSystem.isPlaying);
    }

    [Fact]
    public void TrapTrigger_raises_its_wall_once_when_the_player_walks_in_and_ignores_creeps()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        // The wall starts switched off; the wait of its delayTime plus 0.1 s lets it finish
        // turning its collider off.
        MagicWall wall = MissionsRig.Wall(20, activeWhenStart: false);
        GameObject box = TriggerBox(10);
        GameObject trapGo = MissionsRig.Inactive("Trap");
        TrapTrigger trap = trapGo.AddComponent<TrapTrigger>();
        // The trap's fields are set while its object is inactive; activating it then hides the
        // box's renderer.
        trap.triggerObject = box;
        trap.magicWall = wall;
        trap.magicWallFlag = true;
        trapGo.SetActive(true);
        FrameLoop.RunSeconds(wall.delayTime + 0.1f);
        Assert.False(box.GetComponent<Renderer>().enabled);
        Assert.False(wall.GetComponent<Collider>().enabled);

        // An enemy standing in the box must not fire the trap: the box stays active and the wall
        // stays down.
        Rigs.Enemy(new Vector3(0, 0, 10));
        FrameLoop.Run(3);
        Assert.True(box.activeSelf);
        Assert.False(wall.thisParticleSystem.isPlaying);

        // When the player enters, the box is deactivated, so the trap can only fire once, and the
        // wall goes up.
        player.transform.position = new Vector3(0, 0, 10);
        FrameLoop.Run(3);
        Assert.False(box.activeSelf);
        Assert.True(wall.thisParticleSystem.isPlaying);
        Assert.True(wall.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void CreepGroupTrigger_shows_its_creeps_after_the_delays_and_sends_them_at_the_player_who_entered()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        AIAgent a = Rigs.Enemy(new Vector3(5, 0, 30)), b = Rigs.Enemy(new Vector3(-5, 0, 30));
        GameObject box = TriggerBox(10);
        GameObject groupGo = MissionsRig.Inactive("CreepGroup");
        CreepGroupTrigger group = groupGo.AddComponent<CreepGroupTrigger>();
        group.triggerObject = box;
        group.creepList = new List<AIAgent> { a, b };
        group.targetTransformList = new List<Transform>();
        group.command = AiCommand.AttackTarget;
        group.waitDelayTime = 0.5f;
        groupGo.SetActive(true);
        // On start the group hides both creeps until it is triggered.
        FrameLoop.Run(2);
        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);

        // A unit on the neutral layer stands in the box for waitDelayTime, a further 1.5 s and a
        // margin, and the creeps must still be hidden.
        GameObject neutral = Rigs.Enemy(new Vector3(0, 0, 10)).gameObject;
        neutral.layer = Rigs.NeutralLayer;
        FrameLoop.RunSeconds(0.5f + 1.5f + 0.1f);
        Assert.False(a.gameObject.activeSelf);
        Object.Destroy(neutral);

        // After the player enters, the creeps are still hidden at 1.5 s but shown at 2.5 s.
        player.transform.position = new Vector3(0, 0, 10);
        FrameLoop.RunSeconds(1.5f);
        Assert.False(a.gameObject.activeSelf);
        FrameLoop.RunSeconds(1f);
        Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
        // With targetTransformList empty, both creeps are sent at the player who entered.
        Assert.Equal(AiCommand.AttackTarget, a.currentCommand);
        Assert.Same(player.thisUnit, a.targetUnit);
        Assert.Same(player.thisUnit, b.targetUnit);
        // The group component has destroyed itself once it has sent its creeps.
        Assert.True(group == null);
    }

    [Fact]
    public void IceRoad_grows_from_one_side_opens_the_way_then_melts_and_blocks_it_again_and_reverses_midway()
    {
        GameObject road = new GameObject("Road");
        // A width of 4 centred on the origin puts the road's edges at x -2 and 2.
        road.transform.localScale = new Vector3(4, 0.2f, 2);
        road.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Collider roadCollider = road.AddComponent<BoxCollider>();
        GameObject holder = new GameObject("IceRoad");
        // The holder is kept inactive until the road, blockers and trigger are assigned.
        holder.SetActive(false);
        IceRoad ice = holder.AddComponent<IceRoad>();
        ice.road = road.transform;
        ice.blocker1 = new GameObject("Blocker1").AddComponent<BoxCollider>();
        ice.blocker2 = new GameObject("Blocker2").AddComponent<BoxCollider>();
        ice.trigger = new GameObject("Trigger").AddComponent<BoxCollider>();
        holder.SetActive(true);
        Material mat = road.GetComponent<Renderer>().materials[0];

        // After one frame the road has width 0 and sits at its right edge, with its collider off
        // and both blockers on.
        FrameLoop.Step();
        Assert.False(roadCollider.enabled);
        Assert.True(ice.blocker1.enabled && ice.blocker2.enabled);
        Assert.Equal(0f, road.transform.localScale.x);
        Assert.Equal(2f, road.transform.position.x, 3);   // hidden at its right edge

        ice.StartIceRoad();
        // Half a second in, the width is near half of 4; when fully shown the centre is back at 0.
        FrameLoop.RunSeconds(0.5f);
        Assert.Equal(IceRoad.IceStatus.Showing, ice.iceStatus);
        Assert.InRange(road.transform.localScale.x, 1.5f, 2.5f);
        Assert.True(roadCollider.enabled && ice.blocker1.enabled);
        FrameLoop.RunSeconds(1);
        Assert.Equal(IceRoad.IceStatus.Show, ice.iceStatus);
        Assert.Equal(4f, road.transform.localScale.x);
        Assert.Equal(0f, road.transform.position.x, 3);
        // When shown, the material's _Amount is 0.452; when hidden it is 1.
        Assert.Equal(0.452f, mat.GetFloat("_Amount"), 3);
        Assert.False(ice.blocker1.enabled || ice.blocker2.enabled || ice.trigger.enabled);

        ice.EndIceRoad();
        FrameLoop.RunSeconds(0.5f);
        Assert.Equal(IceRoad.IceStatus.Hiding, ice.iceStatus);
        Assert.True(ice.trigger.enabled && roadCollider.enabled && ice.blocker1.enabled);
        // Melting shrinks the road toward the left edge, so at about half width its centre is near
        // -1.
        Assert.InRange(road.transform.position.x, -1.5f, -0.5f);   // melts toward the left edge
        FrameLoop.RunSeconds(1);
        Assert.Equal(IceRoad.IceStatus.Hide, ice.iceStatus);
        Assert.False(roadCollider.enabled || ice.trigger.enabled);
        Assert.Equal(1f, mat.GetFloat("_Amount"), 3);

        ice.StartIceRoad();
        FrameLoop.RunSeconds(0.5f);
        // Ending while the road is half grown melts it from its current width, without snapping to
        // full size first.
        ice.EndIceRoad();   // half grown: melts from where it is
        FrameLoop.Step();
        Assert.InRange(road.transform.localScale.x, 1.5f, 2.5f);
    }

    [Fact]
    public void The_small_props_do_their_part_NPCs_turn_and_switch_rocks_bob_and_block_followers_keep_up()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(10, 0, 0));

        // The facing script is off after its first frame; once enabled it turns toward the player
        // at x 10, then switches itself off.
        NPCFacingPlayer facing = Make<NPCFacingPlayer>("Villager");
        FrameLoop.Step();
        Assert.False(facing.enabled);
        facing.enabled = true;
        FrameLoop.Run(10);
        Assert.Equal(Quaternion.LookRotation(Vector3.right), facing.transform.rotation);
        Assert.False(facing.enabled);   // done once it faces the player

        GameObject mystia = MissionsRig.Inactive("Mystia");
        mystia.transform.position = new Vector3(0, 0, 5);
        NPCSwitch npcSwitch = mystia.AddComponent<NPCSwitch>();
        npcSwitch.MystiaAnim = mystia.AddComponent<Animator>();
        npcSwitch.PowerUp = new GameObject("MystiaPowerUp");
        // Activating the object hides PowerUp; enabling the switch then hides Mystia within 0.4 s
        // and shows PowerUp in its place.
        mystia.SetActive(true);
        Assert.False(npcSwitch.PowerUp.activeSelf);
        npcSwitch.enabled = true;
        FrameLoop.RunSeconds(0.4f);
        Assert.False(mystia.activeSelf);
        Assert.True(npcSwitch.PowerUp.activeSelf);
        Assert.Equal(mystia.transform.position, npcSwitch.PowerUp.transform.position);

        FloatRock rock = Make<FloatRock>("Rock");
        rock.transform.position = new Vector3(0, 3, 0);
        // Starting at y 3, the rock must bob to 2 and 4 within 320 frames.
        float low = 3, high = 3;
        for (int i = 0; i < 320; i++)
        {
            FrameLoop.Step();
            low = Mathf.Min(low, rock.transform.position.y);
            high = Mathf.Max(high, rock.transform.position.y);
        }
        Assert.Equal(2f, low, 2);
        Assert.Equal(4f, high, 2);

        GameObject blockerGo = MissionsRig.Inactive("RockBlocker");
        RockBlocker blocker = blockerGo.AddComponent<RockBlocker>();
        blocker.unitCollider = new GameObject("Unit").AddComponent<CapsuleCollider>();
        blocker.attachPoints = new[] { new GameObject("Point").transform };
        blocker.effectType = EffectType.SpawnEffect;
        blockerGo.SetActive(true);
        // Activating the blocker switches off the unit collider it was given.
        Assert.False(blocker.unitCollider.enabled);

        AttachToTarget attach = Make<AttachToTarget>("Shadow");
        attach.target = player.transform;
        attach.enablePositionY = false;
        attach.transform.position = new Vector3(0, -1, 0);
        FollowTarget follow = Make<FollowTarget>("Pet");
        follow.targetTransform = player.transform;
        follow.offset = new Vector3(0, 2, 0);
        player.transform.position = new Vector3(4, 0, 6);
        FrameLoop.Step();
        // With enablePositionY off, the shadow copies the player's x and z in one frame but keeps
        // its own y of -1.
        Assert.Equal(new Vector3(4, -1, 6), attach.transform.position);
        FrameLoop.RunSeconds(3);
        // The pet eases toward the player plus its (0, 2, 0) offset and is within 0.05 after three
        // seconds.
        Assert.True((follow.transform.position - new Vector3(4, 2, 6)).magnitude < 0.05f);

        AIAgent kappa = Rigs.Enemy(new Vector3(30, 0, 30));
        NPCNeutral neutral = kappa.gameObject.AddComponent<NPCNeutral>();
        neutral.followTarget = player.thisUnit;
        FrameLoop.Run(2);
        // Far from the player, the kappa is given Follow; moved to 3 units away, it switches to
        // AttackMove aimed at the player's position.
        Assert.Equal(AiCommand.Follow, kappa.currentCommand);
        kappa.transform.position = player.transform.position + new Vector3(3, 0, 0);
        FrameLoop.Step();
        Assert.Equal(AiCommand.AttackMove, kappa.currentCommand);
        Assert.Equal(player.transform.position, kappa.targetPoint);

        GameObject doomed = new GameObject("Doomed");
        GameObject door = MissionsRig.Inactive("Door");
        door.AddComponent<DestroyWhenEnabled>().objectToDestroy = doomed;
        GameObject once = new GameObject("Once");
        once.AddComponent<DestroyWhenStart>();
        GameObject marker = new GameObject("Marker");
        marker.AddComponent<MeshRenderer>();
        marker.AddComponent<DestroyMeshRendererWhenAwake>();
        door.SetActive(true);
        FrameLoop.Step();
        // Activating the door destroys its target object, and DestroyWhenStart removes its own
        // object.
        Assert.True(doomed == null && once == null);
        // The marker object stays, but its MeshRenderer has been destroyed.
        Assert.True(marker != null && marker.GetComponent<MeshRenderer>() == null);
    }
}
