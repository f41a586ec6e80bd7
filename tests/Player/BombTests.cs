using UnityEngine;
using Xunit;

/// <summary>P4: throwing a bomb (Bomb key held, then released) through CharacterSystem, the *Bomb scripts and BulletSystem.</summary>
public class BombTests : GameTest
{
    PlayerSystem player;
    Unit enemy;
    readonly Vector3 aim = new Vector3(1f, 0f, 4f);

    public BombTests()
    {
        PlayerRig.Scene();
        Bullet bomb = PlayerRig.BulletProto(BulletType.BulletCirnoBomb, Bullet.BulletExplosiveType.Explosive, speed: 0f);
        bomb.GetComponent<Rigidbody>().useGravity = true;
        bomb.damageRadius = 1.5f;
        enemy = PlayerRig.Enemy(aim, hp: 200f);
        player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
        Input.mousePosition = PlayerRig.MouseAt(aim);
        FrameLoop.Step();
    }

    void Throw()
    {
        Input.SetKey(KeyCode.G, true);
        FrameLoop.Run(3);
        Input.SetKey(KeyCode.G, false);
        FrameLoop.Step();
    }

    [Fact]
    public void BombLandsNearTheAimedPointDamagesWhatIsThereAndCostsOne()
    {
        player.currentBomb = 2;

        Throw();
        Assert.Equal(CharacterSystem.PlayerState.BOMB, player.GetCurrCharacter().currentPlayerState);
        FrameLoop.RunSeconds(2f);

        Assert.Equal(1, player.currentBomb);
        Assert.Equal(200f - 50f, enemy.GetHp());
        Transform shell = PlayerRig.PoolOf(BulletType.BulletCirnoBomb).transform.GetChild(0);
        Vector3 landed = shell.position;
        Assert.False(shell.gameObject.activeSelf);
        Assert.True(new Vector2(landed.x - aim.x, landed.z - aim.z).magnitude < 1f, "landed at " + landed);
    }

    [Fact]
    public void NoBombIsThrownWithoutBombs()
    {
        player.currentBomb = 0;

        Throw();
        FrameLoop.RunSeconds(2f);

        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, player.GetCurrCharacter().currentPlayerState);
        Assert.Equal(0, player.currentBomb);
        Assert.Equal(0, PlayerRig.PoolOf(BulletType.BulletCirnoBomb).transform.childCount);
        Assert.Equal(200f, enemy.GetHp());
    }
}
