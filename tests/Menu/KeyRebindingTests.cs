/*
 * Tests the key settings screen and the KeyButton hotkeys against the player's InControl bindings.
 * Every test starts and ends with a fresh config. KeySettings builds the screen with one button
 * per public Button field, makes its Back button a Cancel hotkey and registers both with
 * PlayerInputsManager. Tests click a row to start listening, press a key frame by frame, then
 * check the binding, the row's label and color, and whether hotkeys are on again.
 */
using System;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KeyRebindingTests : GameTest, IDisposable
{
    public KeyRebindingTests() { SettingsRig.FreshConfig(); }

    // Bindings saved here must not reach the players of later tests.
    void IDisposable.Dispose() { SettingsRig.FreshConfig(); Dispose(); }

    static PlayerInputs Inputs => PlayerInputsManager.instance.playerInputs;

    /// <summary>The key settings screen of the menu; its Back button answers Cancel.</summary>
    static UI_InControl KeySettings()
    {
        GameObject root = SettingsRig.Root("KeySettings");
        UI_InControl screen = root.AddComponent<UI_InControl>();
        // Reflection makes one button per public Button field, named after the field, so dash, up,
        // melee, backButton and setDefaultButton all exist without being listed.
        foreach (var f in typeof(UI_InControl).GetFields())
            if (f.FieldType == typeof(Button)) f.SetValue(screen, SettingsRig.Button(root, f.Name));
        KeyButton back = screen.backButton.gameObject.AddComponent<KeyButton>();
        back.key = KeyButton.KeyButtonCode.CANCEL;
        // The tests read enableHotkey from this registered Back button, and it must be true again
        // once listening ends.
        PlayerInputsManager.instance.keyButton = back;
        PlayerInputsManager.instance.ui_keySetting = screen;
        root.SetActive(true);
        FrameLoop.Step();
        return screen;
    }

    /// <summary>
    /// The key is down for one frame and up the next, so it counts as exactly one press.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        FrameLoop.Step();
        Input.SetKey(key, false);
        FrameLoop.Step();
    }

    static string Label(Button row) => row.GetComponentInChildren<Text>().text;

    [Fact]
    public void ARebindToAFreeKeyIsSavedByBackAndInForceAfterARestart()
    {
        UI_InControl screen = KeySettings();
        Assert.Equal("Space", Label(screen.dash));

        screen.dash.onClick.Invoke();
        // While listening, the row is tinted this orange; it turns white again once a key is
        // taken.
        Assert.Equal(new Color(246f / 255, 179f / 255, 119f / 255), screen.dash.targetGraphic.color);
        Press(KeyCode.X);
        Assert.Equal("X", Label(screen.dash));
        Assert.Equal(Color.white, screen.dash.targetGraphic.color);
        // The new key replaces Space rather than adding to it.
        Assert.False(Inputs.Dash.HasBinding(new KeyBindingSource(Key.Space)));
        Assert.True(PlayerInputsManager.instance.keyButton.enableHotkey);

        screen.backButton.onClick.Invoke();
        // Resetting the frame loop and rebuilding the inputs stands in for a restart, so X working
        // afterwards proves that Back wrote the binding out.
        FrameLoop.Reset();
        SettingsRig.Inputs();
        Input.SetKey(KeyCode.X, true);
        FrameLoop.Step();
        Assert.True(Inputs.Dash.WasPressed);
        Assert.Equal("X", Inputs.Dash.Bindings[0].Name);
    }

    [Fact]
    public void AKeyHeldByAnotherActionIsRejectedAndThatRowFlashes()
    {
        UI_InControl screen = KeySettings();
        screen.dash.onClick.Invoke();
        // W already belongs to Up, so the press is rejected: Dash keeps Space and listening stops.
        Press(KeyCode.W);

        Assert.Equal("Space", Inputs.Dash.Bindings[0].Name);
        Assert.False(Inputs.IsListeningForBinding);
        Assert.True(PlayerInputsManager.instance.keyButton.enableHotkey);
        // Red stays at 1 while green drops, which is a red tint on the Up row; it fades back to
        // white within half a second.
        Assert.Equal(1f, screen.up.targetGraphic.color.r);
        Assert.True(screen.up.targetGraphic.color.g < 1f, "the row holding W flashes red");
        FrameLoop.RunSeconds(0.5f);
        Assert.Equal(Color.white, screen.up.targetGraphic.color);
    }

    [Fact]
    public void EscCancelsListeningWithoutPressingBackAndDefaultRestoresTheDefaults()
    {
        UI_InControl screen = KeySettings();
        int backs = 0;
        screen.backButton.onClick.AddListener(() => backs++);

        screen.dash.onClick.Invoke();
        // Escape is also the key of Back's Cancel hotkey. While listening, it only ends listening,
        // so backs stays 0.
        Press(KeyCode.Escape);
        Assert.False(Inputs.IsListeningForBinding);
        Assert.Equal("Space", Inputs.Dash.Bindings[0].Name);
        Assert.Equal(0, backs);
        Assert.True(PlayerInputsManager.instance.keyButton.enableHotkey);

        screen.melee.onClick.Invoke();
        Press(KeyCode.X);
        Assert.Equal("X", Label(screen.melee));
        screen.setDefaultButton.onClick.Invoke();
        FrameLoop.Step();
        Assert.Equal("F", Label(screen.melee));
        // Default restores Melee's full set: the row shows F, and there are three bindings in all.
        Assert.Equal(3, Inputs.Melee.Bindings.Count);
    }

    [Fact]
    public void KeyHintsShowTheBindingsThatBackSaved()
    {
        UI_InControl screen = KeySettings();
        Text Hint()
        {
            // The object is built inactive so that Text and UITextParse both exist, with the
            // template already set, before activation runs their Awake and OnEnable.
            GameObject go = new GameObject("Hint");
            go.SetActive(false);
            go.AddComponent<Text>().text = "按%Dash%冲刺";
            go.AddComponent<UITextParse>();
            go.SetActive(true);
            return go.GetComponent<Text>();
        }
        // %Dash% is replaced by the bound key's name in orange. After rebinding and pressing Back,
        // the new key shows instead.
        Assert.Equal("按<color=orange>空格键</color>冲刺", Hint().text);

        screen.dash.onClick.Invoke();
        Press(KeyCode.X);
        screen.backButton.onClick.Invoke();
        Assert.Equal("按<color=orange>X</color>冲刺", Hint().text);
    }

    [Theory]
    [InlineData(KeyButton.KeyButtonCode.SUBMIT, KeyCode.Return)]
    [InlineData(KeyButton.KeyButtonCode.CANCEL, KeyCode.Escape)]
    [InlineData(KeyButton.KeyButtonCode.PAUSE, KeyCode.Escape)]
    public void AKeyButtonPressesItsButtonOncePerPressOfItsAction(KeyButton.KeyButtonCode code, KeyCode key)
    {
        KeyButton hotkey = Make<KeyButton>();
        hotkey.key = code;
        int clicks = 0;
        hotkey.button.onClick.AddListener(() => clicks++);
        FrameLoop.Step();

        // Held for three frames, the key fires the button once; a later Tab press must not fire
        // it.
        Input.SetKey(key, true);
        FrameLoop.Run(3);
        Assert.Equal(1, clicks);
        Input.SetKey(key, false);
        Press(KeyCode.Tab);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void OnePressFiresOneButtonAndNoneWhileHotkeysAreOffOrTheButtonIsDisabled()
    {
        KeyButton first = Make<KeyButton>("First"), second = Make<KeyButton>("Second");
        int clicks = 0;
        first.button.onClick.AddListener(() => clicks++);
        second.button.onClick.AddListener(() => clicks++);
        FrameLoop.Step();
        Press(KeyCode.Return);
        // Both buttons keep their default key, yet one press of Return fires only one of them.
        Assert.Equal(1, clicks);

        // With hotkeys off on one button and the other not interactable, Return fires neither.
        first.enableHotkey = false;
        second.button.interactable = false;
        Press(KeyCode.Return);
        Assert.Equal(1, clicks);
    }
}
