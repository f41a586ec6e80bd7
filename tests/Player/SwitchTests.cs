/*
 * These tests check Tab switching: Tab is pressed for one frame and the 0.6 s wait lets the switch
 * finish. Afterwards main and second are swapped, only the new main is active, and it provides the
 * unit's shoot point. The panel then shows the old main's ammo. The tint test switches first and
 * then checks that a status colours only the character in control.
 */
using UnityEngine;
using Xunit;

/// <summary>P5: switching character (Switch key) through CharacterSystem and PlayerSystem.SwitchCharacter.</summary>
public class SwitchTests : GameTest
{
    [Fact]
    public void SwitchSwapsMainAndSecondCharacterAndTheirAmmo()
    {
        PlayerRig.Scene();
        PlayerSystem player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
        UI_Char panel = UI_Controller.instance.uiChar;
        CharacterSystem cirno = player.GetCurrCharacter(), byakuren = player.GetSecondCharacter();
        cirno.GetComponent<CirnoWeapon>().currentAmmo = 30f;
        byakuren.GetComponent<ByakurenWeapon>().currentAmmo = 70f;
        FrameLoop.Step();
        // The panel's second count shows the ammo of the character not in control.
        Assert.Equal("70", panel.secondCountText.text);

        Input.SetKey(KeyCode.Tab, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.Tab, false);
        // The state is SWITCH right after the press, and it finishes during the 0.6 s run that
        // follows.
        Assert.Equal(CharacterSystem.PlayerState.SWITCH, cirno.currentPlayerState);
        FrameLoop.RunSeconds(0.6f);

        Assert.Equal(CharacterType.BYAKUREN, player.currentChar);
        Assert.Equal(CharacterType.CIRNO, player.secondChar);
        Assert.True(byakuren.gameObject.activeSelf);
        Assert.False(cirno.gameObject.activeSelf);
        // After the swap, the player's unit shoots from the attach point of the active character.
        Assert.Same(byakuren.attachPoints.shootPoint, player.thisUnit.attachPoints.shootPoint);
        Assert.Equal(70f, player.GetCurrCharacter().thisWeapon.CurrentAmmo);
        Assert.Equal("30", panel.secondCountText.text);
    }

    [Fact]
    public void AStatusTintsTheCharacterInControl()
    {
        PlayerRig.Scene();
        PlayerSystem player = PlayerRig.Player(CharacterType.CIRNO, CharacterType.BYAKUREN);
        // The skins are added before the switch, so each character's material can be told apart.
        Material cirno = Skin(player.GetCurrCharacter()), byakuren = Skin(player.GetSecondCharacter());
        FrameLoop.Step();
        Input.SetKey(KeyCode.Tab, true);
        FrameLoop.Step();
        Input.SetKey(KeyCode.Tab, false);
        FrameLoop.RunSeconds(0.6f);

        // A slowing hit (SlowStatus) tints the unit through its UnitMaterialManager: for the
        // player, PlayerMaterialManager passes it to the character in control.
        player.thisUnit.AddStatus(new SlowStatus(player.thisUnit, 0.5f, 0.3f, Color.cyan, null));
        Assert.Equal(Color.cyan, byakuren.color);
        Assert.Equal(Color.white, cirno.color);
        // After 0.7 s the slow status has ended and the tint is removed.
        FrameLoop.RunSeconds(0.7f);
        Assert.Equal(Color.white, byakuren.color);
    }

    /// <summary>A skinned mesh with a white material under the character; returns the material it shows.</summary>
    static Material Skin(CharacterSystem ch)
    {
        SkinnedMeshRenderer r = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
        r.transform.SetParent(ch.transform, false);
        r.sharedMaterial = new Material(Shader.Find("Standard")) { color = Color.white };
        // Renderer.material returns the renderer's own instance of the material, which is the one
        // whose colour changes when the character is tinted.
        return r.material;
    }
}
