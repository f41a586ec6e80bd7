/*
 * One test checks Utsuho's melee: enemies stand 1.2 ahead on +z and 1.2 behind, and F is pressed
 * for a single frame. After 0.7 s only the front enemy has lost 100, and 0.5 s later she is back
 * in STAY_MOVE.
 */
using UnityEngine;
using Xunit;

/// <summary>P3: Utsuho's melee through CharacterSystem (Melee key) and DamageSystem.</summary>
public class MeleeTests : GameTest
{
    [Fact]
    public void MeleeHitsTheEnemyInFrontAndNotTheOneBehind()
    {
        PlayerRig.Scene();
        Unit front = PlayerRig.Enemy(new Vector3(0f, 0f, 1.2f));
        Unit behind = PlayerRig.Enemy(new Vector3(0f, 0f, -1.2f));
        PlayerSystem player = PlayerRig.Player(CharacterType.UTSUHO, CharacterType.CIRNO);
        CharacterSystem utsuho = player.GetCurrCharacter();
        // One frame runs before F, so the player is in place when the key is read.
        FrameLoop.Step();

        Input.SetKey(KeyCode.F, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.F, false);
        Assert.Equal(CharacterSystem.PlayerState.MEELE, utsuho.currentPlayerState);
        FrameLoop.RunSeconds(0.7f);

        Assert.Equal(100f, PlayerRig.Lost(front));
        Assert.Equal(0f, PlayerRig.Lost(behind));
        // 1.2 s after the press in total, the melee state has ended.
        FrameLoop.RunSeconds(0.5f);
        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, utsuho.currentPlayerState);
    }
}
