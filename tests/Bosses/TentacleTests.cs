using UnityEngine;
using Xunit;

public class TentacleTests : GameTest
{
    [Fact]
    public void RisesWhenThePlayerComesNearHitsOncePerAttackAndSinksWhenKilled()
    {
        Rigs.Systems();
        PlayerSystem player = Rigs.Player(new Vector3(0f, 0f, 20f));
        BossRig.Sturdy(player.thisUnit);
        Unit body = BossRig.Body("Tentacle", Vector3.zero, 100f);
        Tentacle tentacle = body.gameObject.AddComponent<Tentacle>();
        SphereCollider tip = BossRig.Child<SphereCollider>(body.transform, "Tip");
        tip.isTrigger = true;
        tip.transform.localPosition = new Vector3(0f, 1f, -3f);
        tentacle.triggerList = new[] { tip.gameObject };
        TentacleDeath sink = body.gameObject.AddComponent<TentacleDeath>();
        BossRig.Activate(body, tentacle, sink);

        // Hidden under the water while the player is far.
        FrameLoop.RunSeconds(1f);
        Assert.Equal(-10f, body.transform.position.y, 2);

        // The player comes within showRadius: it rises in 0.5 s and attacks.
        player.transform.position = new Vector3(0f, 0f, 5f);
        float start = Time.time;
        AwaitAttack(body);
        Assert.InRange(Time.time - start, 0.5f, 0.6f);
        Assert.Equal(0f, body.transform.position.y, 2);
        Assert.True(body.thisCollider.enabled);

        // Two swings of the tip through the player in one attack hit once; the next attack hits again.
        float hp = player.thisUnit.GetHp();
        Swing(tip, player);
        Swing(tip, player);
        Assert.Equal(hp - tentacle.damageValue, player.thisUnit.GetHp());
        FrameLoop.RunSeconds(tentacle.attackInterval - 0.2f);
        AwaitAttack(body);
        Swing(tip, player);
        Assert.Equal(hp - 2 * tentacle.damageValue, player.thisUnit.GetHp());

        // Killed: TentacleDeath sinks and shrinks it.
        BossRig.Kill(player.thisUnit, body);
        FrameLoop.RunSeconds(0.5f);
        Assert.False(tentacle.enabled);
        Assert.Equal(-2.5f, body.transform.position.y, 1);
        Assert.Equal(0.9f, body.transform.localScale.x, 2);
    }

    static void AwaitAttack(Unit body)
    {
        Animator animator = body.GetComponent<Animator>();
        for (int i = 0; i < 120 && !animator.GetNextAnimatorStateInfo(0).IsName("Attack"); i++) FrameLoop.Step();
    }

    // The attack animation sweeps the tip through the player and back, a fixed step each way.
    static void Swing(SphereCollider tip, PlayerSystem player)
    {
        Vector3 rest = tip.transform.localPosition;
        tip.transform.position = player.thisUnit.attachPoints.chest.position;
        FrameLoop.Step(Time.fixedDeltaTime);
        tip.transform.localPosition = rest;
        FrameLoop.Step(Time.fixedDeltaTime);
    }
}
