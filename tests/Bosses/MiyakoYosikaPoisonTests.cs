/*
 * Kills a Miyako unit that carries MiyakoYosikaPoisonSpit and follows the poison to its end. Three
 * spit balls appear at the death, and two seconds later there are three poison areas credited to
 * the dead unit. The player standing 2 away then has a PoisonStatus that costs 10 hp over the next
 * second, and after that there is no status, no further hp loss and no area left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MiyakoYosikaPoisonTests : GameTest
{
    [Fact]
    public void DyingMiyakoSpitsPoisonThatPoisonsThePlayerInsideUntilTheAreaEnds()
    {
        Rigs.Systems();
        BossRig.Ground();
        PlayerSystem player = Rigs.Player(new Vector3(2f, 0f, 0f));
        BossRig.Sturdy(player.thisUnit);
        Unit miyako = BossRig.Body("MiyakoYosika", Vector3.zero, 100f);
        MiyakoYosikaPoisonSpit spit = miyako.gameObject.AddComponent<MiyakoYosikaPoisonSpit>();

        // The spit arcs onto the ground; where it lands its MiyakoYosikaPoisonAreaStart leaves a cloud.
        GameObject ball = BossRig.BulletProto(BulletType.BulletMiyakoYosika);
        ball.GetComponent<Rigidbody>().useGravity = true;
        ball.AddComponent<BulletAccelerate>().speed = 3f;
        MiyakoYosikaPoisonAreaStart areaStart = ball.AddComponent<MiyakoYosikaPoisonAreaStart>();
        // Left disabled so it does not run as an ordinary component; the ball's BulletDeath lists
        // it among the scripts to run.
        areaStart.enabled = false;
        GameObject cloud = Rigs.Prefab("PoisonArea", typeof(ParticleSystem), typeof(MiyakoYosikaPoisonArea));
        cloud.GetComponent<MiyakoYosikaPoisonArea>().radius = 4f;
        areaStart.poisonAreaObject = cloud;
        ball.AddComponent<BulletDeath>();
        ball.GetComponent<BulletDeath>().deathScriptToRun = new MonoBehaviour[] { areaStart };
        BossRig.Activate(miyako, null, spit);
        FrameLoop.Step();

        BossRig.Kill(player.thisUnit, miyako);
        // Checked with no FrameLoop step after the kill, so the three balls must exist as soon as
        // Kill returns.
        Assert.Equal(3, BossRig.LiveBullets(BulletType.BulletMiyakoYosika));
        FrameLoop.RunSeconds(2f);
        MiyakoYosikaPoisonArea[] areas = Object.FindObjectsOfType<MiyakoYosikaPoisonArea>();
        Assert.Equal(3, areas.Length);
        Assert.All(areas, a => Assert.Equal(miyako, a.attacker));
        Assert.NotNull(player.thisUnit.StatusManager.HasSameStatus(typeof(PoisonStatus)));
        float hp = player.thisUnit.GetHp();
        FrameLoop.RunSeconds(1f);
        // Precision 0 compares after rounding to whole hp, so a one-second loss of 10 passes
        // within rounding.
        Assert.Equal(hp - 10f, player.thisUnit.GetHp(), 0);

        // The clouds last 5 s, the poison 0.5 s more; the clouds are gone a second after.
        FrameLoop.RunSeconds(4f);
        Assert.Null(player.thisUnit.StatusManager.HasSameStatus(typeof(PoisonStatus)));
        hp = player.thisUnit.GetHp();
        FrameLoop.RunSeconds(1f);
        Assert.Equal(hp, player.thisUnit.GetHp());
        Assert.Empty(Object.FindObjectsOfType<MiyakoYosikaPoisonArea>());
    }
}
