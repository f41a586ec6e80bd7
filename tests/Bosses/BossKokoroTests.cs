using System.Linq;
using UnityEngine;
using Xunit;

public class BossKokoroTests : GameTest
{
    PlayerSystem player;
    Unit boss;
    BossKokoro kokoro;

    void Scene()
    {
        Rigs.Systems();
        player = Rigs.Player(new Vector3(0f, 0f, 8f));
        BossRig.Sturdy(player.thisUnit);
        boss = BossRig.Body("Kokoro", Vector3.zero, 1000f);
        kokoro = boss.gameObject.AddComponent<BossKokoro>();
        kokoro.gotoPoint = BossRig.Child(null, "Centre", Vector3.zero);
        kokoro.happyFace = BossRig.Child(boss.transform, "HappyFace", Vector3.zero).gameObject;
        kokoro.angryFace = BossRig.Child(boss.transform, "AngryFace", Vector3.zero).gameObject;
        kokoro.sadFace = BossRig.Child(boss.transform, "SadFace", Vector3.zero).gameObject;
        kokoro.finalFanObj = Rigs.Prefab("Fan");
        GameObject ring = Rigs.Prefab("FaceCircleOut", typeof(FaceCircleSize));
        for (int i = 0; i < 4; i++) ring.GetComponent<FaceCircleSize>().faceList.Add(BossRig.Child(ring.transform, "Face" + i, Vector3.zero));
        kokoro.faceCircleOutObj = ring;
        BossRig.BulletProto(BulletType.BulletKokoroAngryFace).AddComponent<BulletStraightTrace>();
    }

    [Fact]
    public void RunsFinalWithItsFaceRingsThenNextPhaseAtHalfHpThenDies()
    {
        Scene();
        BossRig.Activate(boss, kokoro);

        // Phase one's Final: the two face rings grow around the spine during prep (sizes 1.5 and
        // 3, faces spread on them), then the fans and the homing faces fire.
        FrameLoop.RunSeconds(1f);
        FaceCircleSize[] rings = Object.FindObjectsOfType<FaceCircleSize>();
        Assert.Equal(2, rings.Length);
        Vector3 spine = boss.GetComponent<UnitAttachPoints>().spine.position;
        float[] radii = rings.SelectMany(r => r.faceList).Select(f => Vector3.Distance(f.position, spine)).ToArray();
        Assert.All(radii, d => Assert.True(Mathf.Abs(d - 1.5f) < 0.01f || Mathf.Abs(d - 3f) < 0.01f));
        Assert.Equal(8, BossRig.LiveBullets(BulletType.BulletKokoroFinal));
        Assert.Equal(8, BossRig.LiveBullets(BulletType.BulletKokoroAngryFace));

        // The aura hurts the player inside the outer ring.
        player.transform.position = new Vector3(0f, 0f, 2f);
        FrameLoop.RunSeconds(0.5f);
        Assert.True(player.thisUnit.GetHp() < 10000f);

        // At half hp the boss moves to its second loop.
        BossRig.HitDownTo(player.thisUnit, boss, 0.5f);
        FrameLoop.Step();
        Assert.Equal(1, kokoro.changeLoopListPtr);

        BossRig.Kill(player.thisUnit, boss);
        FrameLoop.Step();
        Assert.False(kokoro.enabled);
        FrameLoop.RunSeconds(1.5f);
        Assert.True(boss == null);
    }

    [Fact]
    public void EarthSadnessBlastsStopTheirOwnParticlesWhenTheyEnd()
    {
        Scene();
        kokoro.sadfaceObj = Rigs.Prefab("SadMask");
        kokoro.earthSadnessPreEffects = Rigs.Prefab("Warning", typeof(ParticleSystem));
        kokoro.earthSadnessExpEffects = Rigs.Prefab("Blast", typeof(ParticleSystem));
        kokoro.earthSadnessTime2 = kokoro.earthSadnessTime3 = 100f;
        BossRig.Activate(boss, kokoro);
        FrameLoop.Step();
        // The second loop casts Earth Sadness; its first burst is three blasts.
        kokoro.changeLoopList[1] = new[] { BossKokoro.SpellName.EarthSadness };
        BossRig.HitDownTo(player.thisUnit, boss, 0.5f);

        // Final ends at 2 s; Earth Sadness preps 1 s; each blast is warned 1 s and burns 2 s.
        FrameLoop.RunSeconds(6.5f);
        ParticleSystem[] warnings = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "Warning(Clone)").ToArray();
        ParticleSystem[] blasts = Object.FindObjectsOfType<ParticleSystem>().Where(p => p.name == "Blast(Clone)").ToArray();
        Assert.Equal(3, blasts.Length);
        Assert.All(warnings, p => Assert.False(p.isPlaying));
        Assert.All(blasts, p => Assert.False(p.isPlaying));
    }
}
