/*
 * These tests check touch pick-ups on a Cirno and Byakuren player built by the constructor: caps
 * on bombs and ammo, the one-second wait of points and small power, items knocked loose by a hit,
 * and a spawner that refills. PlayerData.Point is shared between tests, so each test compares
 * against the value it read at the start.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>P7: power-ups taken on touch by PlayerSystem, within the limits of Power and the weapons.</summary>
public class PowerUpTests : GameTest
{
    PlayerSystem player;

    public PowerUpTests()
    {
        PlayerRig.Scene();
        player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
    }

    [Fact]
    public void WalkingOntoPowerUpsTakesThemWithinTheLimits()
    {
        // The BOMB entry caps the bomb count at 2. With 1 bomb held, a bomb item worth 3 gives 1,
        // and 2 stays on the item.
        player.GetComponent<Power>().amountList[(int)PowerUpType.BOMB] = 2f;
        player.currentBomb = 1;
        CirnoWeapon cirno = player.GetCurrCharacter().GetComponent<CirnoWeapon>();
        // With 80 ammo, the 50-point companion refills 20 up to 100 and keeps 30.
        cirno.currentAmmo = 80f;
        float points = PlayerData.Point;
        Vector3 ahead = new Vector3(0f, 0f, 3f);
        PowerUp bomb = PlayerRig.Item(PowerUpType.BOMB, 3f, ahead);
        PowerUp companion = PlayerRig.Item(PowerUpType.CIRNO_YUKKURI, 50f, ahead);
        PowerUp point = PlayerRig.Item(PowerUpType.POINT, 10f, ahead);

        Input.SetKey(KeyCode.W, true);
        FrameLoop.RunSeconds(0.6f);
        Input.SetKey(KeyCode.W, false);
        // The extra second lets the point item pass its first second and be taken.
        FrameLoop.RunSeconds(1f);

        Assert.Equal(2, player.currentBomb);
        Assert.Equal(2f, bomb.value);
        Assert.True(bomb, "what the limit leaves stays on the ground");
        Assert.Equal(100f, cirno.currentAmmo);
        Assert.Equal(30f, companion.value);
        Assert.Equal(points + 10f, PlayerData.Point);
        Assert.False(point);
    }

    [Fact]
    public void PointsAndSmallPowerWaitTheirFirstSecond()
    {
        Unit unit = player.thisUnit;
        // Recharge is turned off so that hp changes only through pick-ups: 10 plus mid's 20 is 30,
        // then plus small's 5 is 35.
        unit.hpRechargeSpeed = 0f;
        unit.SetHp(10f);
        float points = PlayerData.Point;
        PowerUp point = PlayerRig.Item(PowerUpType.POINT, 5f, Vector3.zero);
        PowerUp small = PlayerRig.Item(PowerUpType.POWER_SMALL, 5f, Vector3.zero);
        PowerUp mid = PlayerRig.Item(PowerUpType.POWER_MID, 20f, Vector3.zero);

        // At 0.8 s the point and small items are still inside their first second.
        FrameLoop.RunSeconds(0.8f);
        Assert.False(mid, "other power-ups are taken at once");
        Assert.Equal(30f, unit.GetHp());
        Assert.True(point && small);
        Assert.Equal(points, PlayerData.Point);

        // At 1.2 s their first second is over.
        FrameLoop.RunSeconds(0.4f);
        Assert.False(point || small);
        Assert.Equal(35f, unit.GetHp());
        Assert.Equal(points + 5f, PlayerData.Point);
    }

    [Fact]
    public void AHitHardEnoughKnocksLooseTheEnemysItem()
    {
        PlayerRig.BulletProto(BulletType.BulletCirnoIce, Bullet.BulletExplosiveType.Single);
        Unit enemy = PlayerRig.Enemy(new Vector3(0f, 0f, 5f));
        DropItemWhenHit drop = enemy.gameObject.AddComponent<DropItemWhenHit>();
        drop.functionEnabled = true;
        drop.probability = 1f;
        // With probability 1, the drop is certain once a hit reaches minDamage 8. The enemy is
        // expected to lose exactly 8.
        drop.minDamage = 8f;
        drop.itemObj = PlayerRig.ItemPrefab(PowerUpType.POWER_MID, 20f).gameObject;
        // The drop component is set as the unit's onUnitDamaged, so it is told of each hit.
        enemy.onUnitDamaged = drop;
        player.GetCurrCharacter().GetComponent<CirnoWeapon>().fireOffset = 0f;   // every shot flies straight at it
        Input.mousePosition = PlayerRig.MouseAt(enemy.transform.position + Vector3.up);
        FrameLoop.Step();

        Input.SetMouseButton(0, true);
        FrameLoop.RunSeconds(0.7f);
        Input.SetMouseButton(0, false);

        Assert.Equal(8f, PlayerRig.Lost(enemy));
        PowerUp item = Object.FindObjectOfType<PowerUp>();
        Assert.Equal(PowerUpType.POWER_MID, item.type);
        // The item appears exactly where the enemy stands.
        Assert.Equal(enemy.transform.position, item.transform.position);
    }

    [Fact]
    public void TheSpawnerKeepsOneItemOutAndRefillsAfterItIsTaken()
    {
        ItemSpawner spawner = new GameObject("ItemSpawner").AddComponent<ItemSpawner>();
        // With a zero offset, the item spawns at the origin, where the player stands.
        spawner.spawnOffset = Vector3.zero;
        spawner.spawnTime = 2f;
        spawner.itemDropList = new List<ItemDropSet> { new ItemDropSet { item = PlayerRig.ItemPrefab(PowerUpType.POINT, 5f).gameObject, dropChance = 1f, amount = 5 } };
        float points = PlayerData.Point;

        // Two frames are enough for the spawner to put out its first item.
        FrameLoop.Run(2);
        GameObject first = spawner.currentObject;
        Assert.NotNull(first);
        FrameLoop.RunSeconds(0.5f);
        // Only one item exists, even though amount is 5.
        Assert.Single(Object.FindObjectsOfType<PowerUp>());
        FrameLoop.RunSeconds(0.7f);
        // By 1.2 s after spawning, the item has passed its first second and is taken.
        Assert.False(first, "the player standing there takes it once it is pickable");
        Assert.Equal(points + 5f, PlayerData.Point);

        // The next one comes spawnTime after the last one went.
        FrameLoop.RunSeconds(1.5f);
        // 1.5 s after it was taken, spawnTime (2 s) has not yet run out.
        Assert.Empty(Object.FindObjectsOfType<PowerUp>());
        FrameLoop.RunSeconds(0.5f);
        Assert.Single(Object.FindObjectsOfType<PowerUp>());
    }
}
