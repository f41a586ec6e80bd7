/*
 * Tests the damage path and what follows it, each test building a level scene through Rigs. Damage
 * arrives either by flying a pooled bullet (Shoot) or by calling DamageSystem.UnitDamageTarget
 * directly (Loss and the death tests). The tests then check shield and hp, the death and rebirth
 * components, ItemDrop's spawned power-ups, and the mission system's reaction to the player's
 * death. After setup, each test advances at least one frame through FrameLoop before dealing
 * damage, and timed phases are run slightly past their configured seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests : GameTest
{
    /// <summary>U1 from a hit: the player's bullet flies into a creep; the shield takes it first,
    /// then what the shield cannot hold reaches hp.</summary>
    [Fact]
    public void BulletHitTakesShieldBeforeHp()
    {
        // The creep starts with Unit's 45 hp and 70 shield, so the first 50 damage all lands on
        // the shield (70 − 50 = 20) and leaves hp at 45.
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        Unit enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f)).thisUnit;
        FrameLoop.Step();

        Shoot(player.thisUnit, enemy, 50f);
        Assert.Equal(20f, enemy.GetDp(), 3);
        Assert.Equal(45f, enemy.GetHp(), 3);

        // Only 20 shield remains, so it absorbs 20 of this 50 and the other 30 reaches hp: 45 − 30
        // = 15.
        Shoot(player.thisUnit, enemy, 50f);
        Assert.Equal(0f, enemy.GetDp(), 3);
        Assert.Equal(15f, enemy.GetHp(), 3);
        Assert.Same(player.thisUnit, enemy.lastAttacker);
    }

    [Fact]
    public void ReductionsApplyByDamageTypeAndInvulnerableTakesNone()
    {
        Rigs.Systems();
        Unit attacker = Rigs.Player().thisUnit;
        Unit target = Rigs.Enemy(new Vector3(0f, 0f, 4f)).thisUnit;
        target.meleeDamageReduce = 0.5f;
        target.rangedDamagedReduce = 0.25f;
        target.explosiveDamageReduce = 0.75f;
        // With a modifier of 2, the asserted losses fit damage × modifier × (1 − reduce). Melee is
        // 20 × 2 × 0.5 = 20, ranged is 20 × 2 × 0.75 = 30, and explosive is 20 × 2 × 0.25 = 10.
        // The four hits sum to 70 of the creep's 115, so it stays alive for the invulnerable
        // check.
        attacker.unitDamageModifier = 2f;

        Assert.Equal(20f, Loss(attacker, target, DamageType.Melee, 20f), 3);
        Assert.Equal(30f, Loss(attacker, target, DamageType.Ranged, 20f), 3);
        Assert.Equal(10f, Loss(attacker, target, DamageType.Explosive, 20f), 3);
        // Without an attacker there is no modifier to apply.
        Assert.Equal(10f, Loss(null, target, DamageType.Melee, 20f), 3);

        target.armorType = ArmorType.INVULNERABLE;
        // 500 would exceed everything the creep has left, so a zero loss together with isAlive
        // shows that the invulnerable armor blocked the hit.
        Assert.Equal(0f, Loss(attacker, target, DamageType.Ranged, 500f), 3);
        Assert.True(target.isAlive);
    }

    /// <summary>At zero hp the unit dies: UnitDeath turns the body off, ItemDrop scatters what its
    /// chances give, and the body is removed after destroyTime.</summary>
    [Fact]
    public void DeathRunsUnitDeathAndDropsByChance()
    {
        Rigs.Systems();
        Unit player = Rigs.Player().thisUnit;
        AIAgent enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f), AiType.Normal, typeof(UnitDeath), typeof(ItemDrop));
        enemy.GetComponent<UnitDeath>().destroyTime = 2f;
        ItemDrop drop = enemy.GetComponent<ItemDrop>();
        drop.power = Rigs.PowerUpPrefab(PowerUpType.POWER_SMALL);
        drop.powerChance = 1f;
        // The power count is asserted to lie between powerMin and powerMax inclusive.
        drop.powerMin = 2;
        drop.powerMax = 3;
        drop.point = Rigs.PowerUpPrefab(PowerUpType.POINT);
        drop.pointChance = 0f;
        // A zero-chance entry must never drop, even though it is listed ahead of the certain one.
        drop.itemDropList.Add(new ItemDropSet { item = Rigs.PowerUpPrefab(PowerUpType.POINT), dropChance = 0f, amount = 1 });
        drop.itemDropList.Add(new ItemDropSet { item = Rigs.PowerUpPrefab(PowerUpType.BOMB), dropChance = 1f, amount = 2 });
        FrameLoop.Step();
        // Seeding Unity's random generator after the setup frame makes the chance rolls and counts
        // of this death repeat on every run.
        Random.InitState(7);

        DamageSystem.UnitDamageTarget(player, enemy.thisUnit, DamageType.Ranged, 500f, 100f, enemy.transform.position, Vector3.forward);

        Assert.False(enemy.thisUnit.isAlive);
        Assert.Equal(UnitState.DEATH, enemy.thisUnit.GetCurrUnitState());
        Assert.Same(player, enemy.thisUnit.killer);
        Assert.False(enemy.thisUnit.thisCollider.enabled);
        List<PowerUp> drops = Object.FindObjectsOfType<PowerUp>().ToList();
        int power = drops.Count(p => p.type == PowerUpType.POWER_SMALL);
        Assert.InRange(power, 2, 3);
        Assert.DoesNotContain(drops, p => p.type == PowerUpType.POINT);
        // Amount 2 is expected to produce one BOMB power-up whose value is 2, placed at the
        // creep's chest attach point, rather than two separate items.
        PowerUp bomb = Assert.Single(drops, p => p.type == PowerUpType.BOMB);
        Assert.Equal(2f, bomb.value);
        Assert.Equal(enemy.thisUnit.attachPoints.chest.position, bomb.transform.position);

        // Runs 0.1 s beyond destroyTime (2) so the body's removal has happened. The == null check
        // uses Unity's comparison, which is true for destroyed objects.
        FrameLoop.RunSeconds(2.1f);
        Assert.True(enemy == null);
        // The registry must not keep references to destroyed units.
        Assert.DoesNotContain(UnitManger.instance.unitList, u => u == null);
    }

    /// <summary>A UnitDeathRebirth unit stands up again while rebirths remain, dropping nothing;
    /// its last death drops and removes it.</summary>
    [Fact]
    public void RebirthUnitComesBackUntilRebirthsRunOut()
    {
        Rigs.Systems();
        Unit player = Rigs.Player().thisUnit;
        AIAgent enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f), AiType.Normal, typeof(UnitDeathRebirth), typeof(ItemDrop));
        UnitDeathRebirth rebirth = enemy.GetComponent<UnitDeathRebirth>();
        rebirth.rebirthCount = 1;
        rebirth.rebirthChance = 1f;
        rebirth.rebirthDelayTime = 1f;
        rebirth.rebirthAnimTime = 0.5f;
        // A rebirth takes rebirthDelayTime + rebirthAnimTime = 1 + 0.5 = 1.5 s, so the later 1.6 s
        // run covers it. destroyTime (1) applies only to the final death, hence the 1.1 s run
        // there.
        rebirth.destroyTime = 1f;
        ItemDrop drop = enemy.GetComponent<ItemDrop>();
        drop.power = Rigs.PowerUpPrefab(PowerUpType.POWER_SMALL);
        drop.powerChance = 1f;
        drop.powerMin = drop.powerMax = 1;
        FrameLoop.Step();
        Unit unit = enemy.thisUnit;

        DamageSystem.UnitDamageTarget(player, unit, DamageType.Ranged, 500f, 100f, unit.transform.position, Vector3.forward);
        Assert.False(unit.isAlive);
        // The first death is followed by a rebirth, so nothing may drop even with powerChance at
        // 1.
        Assert.Empty(Object.FindObjectsOfType<PowerUp>());

        FrameLoop.RunSeconds(1.6f);
        Assert.True(unit.isAlive);
        Assert.Equal(unit.maxHp, unit.GetHp());
        Assert.Equal(unit.maxDp, unit.GetDp());
        Assert.True(unit.thisCollider.enabled);
        // The single rebirth is spent, so the next death is the last one.
        Assert.Equal(0, rebirth.rebirthCount);

        DamageSystem.UnitDamageTarget(player, unit, DamageType.Ranged, 500f, 100f, unit.transform.position, Vector3.forward);
        Assert.False(unit.isAlive);
        // powerMin and powerMax are both 1, so the final death drops exactly one item.
        Assert.Single(Object.FindObjectsOfType<PowerUp>());
        FrameLoop.RunSeconds(1.1f);
        Assert.True(unit == null);
    }

    /// <summary>A ragdoll death switches the animator off so it no longer poses the body; the
    /// rebirth switches it on again.</summary>
    [Fact]
    public void RagdollDeathStopsTheAnimatorUntilRebirth()
    {
        Rigs.Systems();
        Unit player = Rigs.Player().thisUnit;
        AIAgent enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f), AiType.Normal, typeof(UnitDeathRebirth));
        enemy.GetComponent<UnitDeathRebirth>().rebirthChance = 1f;
        enemy.GetComponent<UnitDeathRebirth>().rebirthDelayTime = 1f;
        FrameLoop.Step();

        DamageSystem.UnitDamageTarget(player, enemy.thisUnit, DamageType.Ranged, 500f, 100f, enemy.transform.position, Vector3.forward);
        Assert.False(enemy.thisAnimator.enabled);
        FrameLoop.RunSeconds(1.1f);
        Assert.True(enemy.thisAnimator.enabled);
    }

    /// <summary>The last death drops its items also when it is not turned into a ragdoll.</summary>
    [Fact]
    public void LastDeathDropsWithoutTheRagdollFlag()
    {
        Rigs.Systems();
        Unit player = Rigs.Player().thisUnit;
        AIAgent enemy = Rigs.Enemy(new Vector3(0f, 0f, 4f), AiType.Normal, typeof(UnitDeathRebirth), typeof(ItemDrop));
        // With no rebirths left the first death is already the last, so the flag under test
        // governs this very death.
        enemy.GetComponent<UnitDeathRebirth>().rebirthCount = 0;
        enemy.GetComponent<UnitDeathRebirth>().useRagDollDeathLastTime = false;
        ItemDrop drop = enemy.GetComponent<ItemDrop>();
        drop.power = Rigs.PowerUpPrefab(PowerUpType.POWER_SMALL);
        drop.powerChance = 1f;
        drop.powerMin = drop.powerMax = 1;
        FrameLoop.Step();

        DamageSystem.UnitDamageTarget(player, enemy.thisUnit, DamageType.Ranged, 500f, 100f, enemy.transform.position, Vector3.forward);
        Assert.Single(Object.FindObjectsOfType<PowerUp>());
    }

    /// <summary>The player's death ends the running mission as lost: PlayerDeath puts the
    /// character in its death state, the mission's death listener sees it and the mission system
    /// switches to LOSE, pausing every unit.</summary>
    [Fact]
    public void PlayerDeathMakesTheMissionSystemLose()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        Unit enemy = Rigs.Enemy(new Vector3(0f, 0f, 20f)).thisUnit;
        MissionSystem missions = Make<MissionSystem>();
        // The assertions further down expect menuInitLevel to be one less than this level (3 → 2).
        missions.currentLevel = 3;
        missions.missionList = new List<Mission> { Make<Mission>() };
        // Two frames let the mission system reach RUN before the player is hit.
        FrameLoop.Run(2);
        Assert.Equal(GameState.RUN, missions.gameState);

        DamageSystem.UnitDamageTarget(enemy, player.thisUnit, DamageType.Melee, 1000f, 100f, player.transform.position, Vector3.back);
        Assert.Equal(CharacterSystem.PlayerState.DEATH, player.GetCurrCharacter().currentPlayerState);

        // Three frames give the death listener and the mission system time to react.
        FrameLoop.Run(3);
        Assert.Equal(GameState.LOSE, missions.gameState);
        // The menu reopens on the map at the lost level.
        Assert.Equal(MenuSceneInitial.MenuState.ShowMap, PlayerData.menuState);
        Assert.Equal(2, PlayerData.menuInitLevel);
        // The creep becomes invulnerable once the mission is lost.
        Assert.Equal(ArmorType.INVULNERABLE, enemy.armorType);
    }

    /// <summary>
    /// Measures shield plus hp together, so the result does not depend on how the damage splits
    /// between them. Force is 0 and the hit point is the target's own position.
    /// </summary>
    static float Loss(Unit attacker, Unit target, DamageType type, float damage)
    {
        float before = target.GetDp() + target.GetHp();
        DamageSystem.UnitDamageTarget(attacker, target, type, damage, 0f, target.transform.position);
        return before - (target.GetDp() + target.GetHp());
    }

    static void Shoot(Unit owner, Unit target, float damage)
    {
        // Aims from the owner's shoot point to the target's chest attach point, so the straight
        // flight meets the target's collider.
        Vector3 from = owner.attachPoints.shootPoint.position;
        Vector3 dir = target.attachPoints.chest.position - from;
        Bullet bullet = BulletSystem.CreateBullet(owner, BulletType.BulletCirnoIce, from, Quaternion.LookRotation(dir));
        bullet.damageType = DamageType.Ranged;
        bullet.damageValue = damage;
        // The velocity is set directly on the rigidbody, so the bullet flies at 30 along the aim
        // line regardless of any mover on the prototype.
        bullet.GetComponent<Rigidbody>().velocity = dir.normalized * 30f;
        // Steps frames until the bullet is deactivated on hit, capped at 60 frames. The assertion
        // then fails the test if the bullet never hit anything.
        for (int i = 0; i < 60 && bullet.gameObject.activeSelf; i++) FrameLoop.Step();
        Assert.False(bullet.gameObject.activeSelf);
    }
}
