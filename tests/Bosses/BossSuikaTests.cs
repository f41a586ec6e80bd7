using System.Linq;
using UnityEngine;
using Xunit;

public class BossSuikaTests : GameTest
{
    [Fact]
    public void ShootsThenEnlargesAndStompsBelowHalfHpSpawningImpsFromFogThenDies()
    {
        Rigs.Systems();
        BossRig.Ground();
        PlayerSystem player = Rigs.Player(new Vector3(0f, 0f, 8f));
        BossRig.Sturdy(player.thisUnit);
        Unit boss = BossRig.Body("Suika", Vector3.zero, 1000f);
        BossSuika suika = boss.gameObject.AddComponent<BossSuika>();
        suika.gotoPoint = BossRig.Child(null, "Centre", Vector3.zero);
        suika.fireShootPoint = boss.GetComponent<UnitAttachPoints>().shootPoint;
        suika.fogParticles = BossRig.Child<ParticleSystem>(boss.transform, "Fog");
        // Fog bullets arc onto the ground; where one lands, its BossSuikaBulletSpawn brings an imp.
        GameObject fog = BossRig.BulletProto(BulletType.BulletSuikaFog);
        fog.GetComponent<Rigidbody>().useGravity = true;
        fog.AddComponent<BulletAccelerate>().speed = 4f;
        BossSuikaBulletSpawn spawn = fog.AddComponent<BossSuikaBulletSpawn>();
        spawn.enabled = false;
        GameObject imp = Rigs.Prefab("SuikaImp", typeof(CapsuleCollider), typeof(Unit));
        imp.layer = Rigs.CreepLayer;
        spawn.spawenUnitObj = imp;
        fog.AddComponent<BulletDeath>();
        fog.GetComponent<BulletDeath>().deathScriptToRun = new MonoBehaviour[] { spawn };
        BossRig.Activate(boss, suika);

        // Phase one opens with MultiShot1: a fan of seven at 0.5 s.
        FrameLoop.RunSeconds(0.6f);
        Assert.Equal(7, BossRig.LiveBullets(BulletType.BulletSuikaNormal));

        // At 49% the shot ends, then Enlarge (invulnerable while growing to three times the size).
        BossRig.HitDownTo(player.thisUnit, boss, 0.49f);
        FrameLoop.RunSeconds(1.4f);
        Assert.True(suika.enlarged);
        Assert.Equal(ArmorType.INVULNERABLE, boss.armorType);
        FrameLoop.RunSeconds(1.6f);
        Assert.Equal(3f, boss.transform.localScale.x, 3);
        Assert.Equal(ArmorType.NORMAL, boss.armorType);

        // Stomp: rocks rain and three fog bullets fly out; each lands and spawns an imp.
        FrameLoop.RunSeconds(3f);
        Assert.Equal(3, Object.FindObjectsOfType<Unit>().Count(u => u.name == "SuikaImp(Clone)"));

        BossRig.Kill(player.thisUnit, boss);
        FrameLoop.Step();
        Assert.False(suika.enabled);
        FrameLoop.RunSeconds(1.5f);
        Assert.True(boss == null);
    }
}
