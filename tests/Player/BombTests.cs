using UnityEngine;
using Xunit;

/// <summary>P4: throwing a bomb (Bomb key held, then released) through CharacterSystem, the *Bomb scripts and BulletSystem.</summary>
public class BombTests : GameTest
{
    readonly Vector3 aim = new Vector3(1f, 0f, 4f);
    Unit enemy;

    PlayerSystem Player(CharacterType ch, BulletType shell)
    {
        PlayerRig.Scene();
        Bullet bomb;
        if (ch == CharacterType.UTSUHO)
        {
            // Utsuho's bomb slides out, slowing to a stop at the aimed point (UtsuhoBomb sets its
            // start speed from the mover's deceleration), and blows up when its time runs out.
            bomb = PlayerRig.BulletProto(shell, Bullet.BulletExplosiveType.Timed);
            BulletAccelerate mover = bomb.GetComponent<BulletAccelerate>();
            mover.accelerate = -4f;
            mover.minSpeed = 0f;
            bomb.lifeTime = 1.6f;
        }
        else
        {
            // The others are lobbed (UtilityFunctions.SetVelocity) and burst where they land.
            bomb = PlayerRig.BulletProto(shell, Bullet.BulletExplosiveType.Explosive, speed: 0f);
            bomb.GetComponent<Rigidbody>().useGravity = true;
        }
        bomb.damageRadius = 1.5f;
        enemy = PlayerRig.Enemy(aim);
        PlayerSystem player = PlayerRig.Player(ch, ch == CharacterType.CIRNO ? CharacterType.BYAKUREN : CharacterType.CIRNO);
        Input.mousePosition = PlayerRig.MouseAt(aim);
        FrameLoop.Step();
        return player;
    }

    static void Throw()
    {
        Input.SetKey(KeyCode.G, true);
        FrameLoop.Run(3);
        Input.SetKey(KeyCode.G, false);
        FrameLoop.Step();
    }

    // Each character's own bomb script.
    [Theory]
    [InlineData(CharacterType.CIRNO, BulletType.BulletCirnoBomb, 50f)]
    [InlineData(CharacterType.REIMU, BulletType.BulletReimuShadowBall, 80f)]
    [InlineData(CharacterType.BYAKUREN, BulletType.BulletByakurenBomb, 100f)]
    [InlineData(CharacterType.MARISA, BulletType.BulletMarisaBomb, 50f)]
    [InlineData(CharacterType.TENSHI, BulletType.BulletTenshiKeyStone, 80f)]
    [InlineData(CharacterType.REMILIA, BulletType.BulletRemliaBomb, 80f)]
    [InlineData(CharacterType.MYSTIA, BulletType.BulletMystiaBomb, 50f)]
    [InlineData(CharacterType.REISEN, BulletType.BulletReisenBomb, 80f)]
    [InlineData(CharacterType.UTSUHO, BulletType.BulletUtsuhoBomb, 80f)]
    public void BombLandsNearTheAimedPointDamagesWhatIsThereAndCostsOne(CharacterType ch, BulletType shell, float damage)
    {
        PlayerSystem player = Player(ch, shell);
        player.currentBomb = 2;

        Throw();
        Assert.Equal(CharacterSystem.PlayerState.BOMB, player.GetCurrCharacter().currentPlayerState);
        FrameLoop.RunSeconds(2f);

        Assert.Equal(1, player.currentBomb);
        Assert.Equal(damage, PlayerRig.Lost(enemy));
        Transform landed = PlayerRig.PoolOf(shell).transform.GetChild(0);
        Assert.False(landed.gameObject.activeSelf);
        Vector3 at = landed.position;
        Assert.True(new Vector2(at.x - aim.x, at.z - aim.z).magnitude < 1f, "landed at " + at);
    }

    // On a raised floor that is not ground (layer 28), the aim and a target out of range (max
    // 5, from the shoot point 0.6 ahead) fall back to the plane at the character's height.
    [Theory]
    [InlineData(CharacterType.CIRNO, BulletType.BulletCirnoBomb, 4f, 4f)]
    [InlineData(CharacterType.BYAKUREN, BulletType.BulletByakurenBomb, 4f, 4f)]
    [InlineData(CharacterType.MARISA, BulletType.BulletMarisaBomb, 4f, 4f)]
    [InlineData(CharacterType.MYSTIA, BulletType.BulletMystiaBomb, 4f, 4f)]
    [InlineData(CharacterType.MYSTIA, BulletType.BulletMystiaBomb, 10f, 5.6f)]
    public void OffTheGroundTheBombLandsAtTheAimedPointOnTheFloor(CharacterType ch, BulletType shell, float aimZ, float landZ)
    {
        PlayerSystem player = Player(ch, shell);
        player.currentBomb = 1;
        Vector3 up = new Vector3(0f, 4f, 0f);
        GameObject floor = GameObject.Find("Ground");
        floor.layer = 0;
        floor.transform.position += up;
        player.transform.position = up;
        enemy.gameObject.SetActive(false);
        PlayerRig.SettleCamera();
        Input.mousePosition = PlayerRig.MouseAt(new Vector3(0f, 0f, aimZ) + up);

        Throw();
        FrameLoop.RunSeconds(2f);

        Vector3 at = PlayerRig.PoolOf(shell).transform.GetChild(0).position;
        Assert.True(new Vector2(at.x, at.z - landZ).magnitude < 0.5f, "landed at " + at);
    }

    [Fact]
    public void NoBombIsThrownWithoutBombs()
    {
        PlayerSystem player = Player(CharacterType.CIRNO, BulletType.BulletCirnoBomb);
        player.currentBomb = 0;

        Throw();
        FrameLoop.RunSeconds(2f);

        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, player.GetCurrCharacter().currentPlayerState);
        Assert.Equal(0, player.currentBomb);
        Assert.Equal(0, PlayerRig.PoolOf(BulletType.BulletCirnoBomb).transform.childCount);
        Assert.Equal(0f, PlayerRig.Lost(enemy));
    }
}
