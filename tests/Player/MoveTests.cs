/*
 * These tests check movement and dashing. Tap presses a key for one frame and releases it over one
 * more. The move test turns the camera 90° and checks that W and D map to the camera's axes. The
 * dash test checks that a dash empties the action bar and that a second dash is refused while the
 * bar is still low.
 */
using UnityEngine;
using Xunit;

/// <summary>P1: moving, aiming and dashing through PlayerInputs and CharacterSystem.</summary>
public class MoveTests : GameTest
{
    static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        FrameLoop.Step();
        Input.SetKey(key, false);
        FrameLoop.Step();
    }

    [Fact]
    public void MoveKeysMoveThePlayerRelativeToTheCamera()
    {
        PlayerRig.Scene();
        PlayerSystem player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
        // The camera looks along +x, so "up" (W) is +x and "right" (D) is -z.
        CameraSystem.instance.angleYAxis = 90f;
        // The camera is settled after the angle change, so W is read against the turned camera.
        PlayerRig.SettleCamera();
        FrameLoop.Step();

        Input.SetKey(KeyCode.W, true);
        FrameLoop.RunSeconds(0.5f);
        Input.SetKey(KeyCode.W, false);
        // The position after W is saved, so D's movement is measured from there.
        Vector3 p = player.transform.position;
        Assert.True(p.x > 1f, "W moves along the camera's forward: " + p);
        // z staying within ±0.05 shows that W moved the player along x only.
        Assert.InRange(p.z, -0.05f, 0.05f);
        Assert.True(Vector3.Angle(player.transform.forward, Vector3.right) < 5f, "the player turns to face the way it walks");

        Input.SetKey(KeyCode.D, true);
        FrameLoop.RunSeconds(0.5f);
        Assert.True(player.transform.position.z < p.z - 1f, "D moves along the camera's right: " + player.transform.position);
    }

    [Fact]
    public void DashSpendsTheActionBarAndIsRefusedWhenItIsEmpty()
    {
        PlayerRig.Scene();
        PlayerSystem player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
        PlayerActionBar bar = player.GetComponent<PlayerActionBar>();
        CharacterSystem cirno = player.GetCurrCharacter();
        FrameLoop.Step();

        Input.SetKey(KeyCode.Space, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.Space, false);
        Assert.Equal(CharacterSystem.PlayerState.DASH, cirno.currentPlayerState);
        // Just under 0.05 is allowed for any refill during the frame of the dash.
        Assert.True(bar.actionValue < 0.05f, "a dash costs the whole bar (dashCost 1)");
        FrameLoop.RunSeconds(0.4f);
        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, cirno.currentPlayerState);
        // No key was held and the player starts facing +z, so the dash carries it more than 1 unit
        // along z.
        Assert.True(player.transform.position.z > 1f, "with no move key the dash goes the way the player faces: " + player.transform.position);

        float before = bar.actionValue;
        Tap(KeyCode.Space);
        Assert.Equal(CharacterSystem.PlayerState.STAY_MOVE, cirno.currentPlayerState);
        // The check uses ≥ because the bar may refill a little during Tap's two frames.
        Assert.True(bar.actionValue >= before, "a refused dash spends nothing");
    }
}
