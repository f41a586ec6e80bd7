/*
 * Defines the player's InControl action set and builds it with default keyboard, mouse and gamepad
 * bindings. The constructor creates each named action and combines directional ones into Move and
 * Aim two-axis actions. CreateWithDefaultBindings then wires listen-option callbacks used while
 * rebinding: they log results, re-enable the hotkey on PlayerInputsManager's keyButton, and
 * recolor the matching entry in PlayerInputsManager's ui_keySetting, white when a source is found
 * and a red flash fading to white when it is rejected. Those callbacks reach the manager through
 * its static instance, so it must exist whenever listening runs.
 */
using InControl;
using DG.Tweening;

public class PlayerInputs : PlayerActionSet
{
    public PlayerAction Fire;
    public PlayerAction Bomb;
    /// <summary>
    /// Gamepad fire and bomb are separate actions from Fire and Bomb, which have only keyboard and
    /// mouse defaults.
    /// </summary>
    public PlayerAction FireJoystick;
    public PlayerAction BombJoystick;

    public PlayerAction Melee;
    public PlayerAction Dash;
    public PlayerAction Action;
    public PlayerAction Switch;
    public PlayerAction Zoom;
    public PlayerAction Pause;

    public PlayerAction Submit;
    public PlayerAction Cancel;

    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerTwoAxisAction Move;

    public PlayerAction AimLeft;
    public PlayerAction AimRight;
    public PlayerAction AimUp;
    public PlayerAction AimDown;
    public PlayerTwoAxisAction Aim;

    /// <summary>
    /// The names given here are what the rebinding callbacks switch on; a renamed action no longer
    /// matches its case and its key-setting graphic stops changing color.
    /// </summary>
    public PlayerInputs()
    {
        Fire = CreatePlayerAction("Fire");
        Bomb = CreatePlayerAction("Bomb");
        FireJoystick = CreatePlayerAction("FireJoystick");
        BombJoystick = CreatePlayerAction("BombJoystick");
        Melee = CreatePlayerAction("Melee");
        Dash = CreatePlayerAction("Dash");
        Action = CreatePlayerAction("Action");
        Switch = CreatePlayerAction("Switch");
        Zoom = CreatePlayerAction("Zoom");
        Pause = CreatePlayerAction("Pause");

        Submit = CreatePlayerAction("Submit");
        Cancel = CreatePlayerAction("Cancel");

        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        Up = CreatePlayerAction("Move Up");
        Down = CreatePlayerAction("Move Down");
        // InControl takes negative X, positive X, negative Y, positive Y, hence Down before Up;
        // holding D alone gives Move.X of 1 and Move.Y of 0.
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        AimLeft = CreatePlayerAction("Aim Left");
        AimRight = CreatePlayerAction("Aim Right");
        AimUp = CreatePlayerAction("Aim Up");
        AimDown = CreatePlayerAction("Aim Down");
        // Same axis order as Move, built from the four aim directions.
        Aim = CreateTwoAxisPlayerAction(AimLeft, AimRight, AimDown, AimUp);
    }

    /// <summary>
    /// Factory returning a fresh set with defaults; the listen-option callbacks close over this
    /// instance, which the rejection handler scans.
    /// </summary>
    public static PlayerInputs CreateWithDefaultBindings()
    {
        PlayerInputs playerInputs = new PlayerInputs();

        // Create key/mouse bindings.
        playerInputs.Fire.AddDefaultBinding(Mouse.LeftButton);

        playerInputs.Bomb.AddDefaultBinding(Key.G);
        playerInputs.Bomb.AddDefaultBinding(Mouse.MiddleButton);

        playerInputs.FireJoystick.AddDefaultBinding(InputControlType.RightTrigger);

        playerInputs.BombJoystick.AddDefaultBinding(InputControlType.RightBumper);

        playerInputs.Melee.AddDefaultBinding(Key.F);
        playerInputs.Melee.AddDefaultBinding(Mouse.RightButton);
        playerInputs.Melee.AddDefaultBinding(InputControlType.LeftBumper);

        playerInputs.Dash.AddDefaultBinding(Key.Space);
        playerInputs.Dash.AddDefaultBinding(InputControlType.LeftTrigger);

        playerInputs.Action.AddDefaultBinding(Key.E);
        // Action1 also serves Submit and Action2 serves Switch and Cancel, so one gamepad press
        // fires both actions of each pair.
        playerInputs.Action.AddDefaultBinding(InputControlType.Action1);

        playerInputs.Switch.AddDefaultBinding(Key.Tab);
        playerInputs.Switch.AddDefaultBinding(InputControlType.Action2);

        playerInputs.Zoom.AddDefaultBinding(Key.Z);
        playerInputs.Zoom.AddDefaultBinding(InputControlType.Action3);

        playerInputs.Pause.AddDefaultBinding(Key.Escape);
        playerInputs.Pause.AddDefaultBinding(InputControlType.Command);

        playerInputs.Submit.AddDefaultBinding(Key.Return);
        playerInputs.Submit.AddDefaultBinding(InputControlType.Action1);

        // Escape also drives Pause above, so one Escape press reports on both actions.
        playerInputs.Cancel.AddDefaultBinding(Key.Escape);
        playerInputs.Cancel.AddDefaultBinding(InputControlType.Action2);

        playerInputs.Left.AddDefaultBinding(Key.A);
        playerInputs.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        playerInputs.Left.AddDefaultBinding(InputControlType.DPadLeft);
        playerInputs.Right.AddDefaultBinding(Key.D);
        playerInputs.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        playerInputs.Right.AddDefaultBinding(InputControlType.DPadRight);
        playerInputs.Up.AddDefaultBinding(Key.W);
        playerInputs.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        playerInputs.Up.AddDefaultBinding(InputControlType.DPadUp);
        playerInputs.Down.AddDefaultBinding(Key.S);
        playerInputs.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        playerInputs.Down.AddDefaultBinding(InputControlType.DPadDown);

        // Aim has no keyboard or mouse default, so without a gamepad Aim stays at zero.
        playerInputs.AimLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        playerInputs.AimRight.AddDefaultBinding(InputControlType.RightStickRight);
        playerInputs.AimUp.AddDefaultBinding(InputControlType.RightStickUp);
        playerInputs.AimDown.AddDefaultBinding(InputControlType.RightStickDown);

        // These options shape what listening for a new binding accepts; IncludeControllers set to
        // false keeps gamepad sources out.
        playerInputs.ListenOptions.IncludeUnknownControllers = true;
        playerInputs.ListenOptions.IncludeControllers = false;

        // Assigned rather than added because it returns the verdict: true accepts the found
        // source, false discards it.
        playerInputs.ListenOptions.OnBindingFound = (action, binding) =>
        {
            // Turns EventSystem navigation events on again once a source arrives, whichever branch
            // follows.
            UnityEngine.EventSystems.EventSystem.current.sendNavigationEvents = true;
            
            // Resets the listening action's key-setting graphic to white; actions without an entry
            // in ui_keySetting fall through to default.
            switch (action.Name)
            {
                case "Move Up":
                    PlayerInputsManager.instance.ui_keySetting.up.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Move Down":
                    PlayerInputsManager.instance.ui_keySetting.down.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Move Left":
                    PlayerInputsManager.instance.ui_keySetting.left.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Move Right":
                    PlayerInputsManager.instance.ui_keySetting.right.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Dash":
                    PlayerInputsManager.instance.ui_keySetting.dash.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Melee":
                    PlayerInputsManager.instance.ui_keySetting.melee.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Action":
                    PlayerInputsManager.instance.ui_keySetting.action.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Switch":
                    PlayerInputsManager.instance.ui_keySetting.switchCharacter.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                case "Zoom":
                    PlayerInputsManager.instance.ui_keySetting.zoom.targetGraphic.color = new UnityEngine.Color(1, 1, 1);
                    break;
                default:
                    break;
            }

            // Escape and Return cancel rebinding instead of becoming bindings: listening stops,
            // the hotkey comes back, and false discards the source. Fresh sources are compared
            // here, so this relies on InControl's equality for binding sources.
            if (binding == new KeyBindingSource(Key.Escape) || binding == new KeyBindingSource(Key.Return))
            {
                action.StopListeningForBinding();
                PlayerInputsManager.instance.keyButton.enableHotkey = true;
                return false;
            }

            // Returning true lets InControl go on to add the source or reject it, which fires one
            // of the two handlers below.
            return true;
        };

        // Logs the new source's device and name and re-enables the hotkey; the graphic was already
        // whitened in OnBindingFound.
        playerInputs.ListenOptions.OnBindingAdded += (action, binding) =>
        {
            UnityEngine.Debug.Log("Binding added... " + binding.DeviceName + ": " + binding.Name);
            PlayerInputsManager.instance.keyButton.enableHotkey = true;
        };

        // Logs the reason, ends listening and re-enables the hotkey before flagging where the
        // source is already used.
        playerInputs.ListenOptions.OnBindingRejected += (action, binding, reason) =>
        {
            UnityEngine.Debug.Log("Binding rejected... " + reason);
            action.StopListeningForBinding();
            PlayerInputsManager.instance.keyButton.enableHotkey = true;

            // Checks every action in this set for the rejected source and flashes each holder: if
            // Space is rejected while rebinding Melee, Dash holds it and Dash's graphic flashes;
            // actions with no ui_keySetting entry, such as Pause, match no case.
            for (int i = 0, count = playerInputs.Actions.Count; i < count; i++)
            {
                if (playerInputs.Actions[i].FindBinding(binding) != null)
                {
                    switch (playerInputs.Actions[i].Name)
                    {
                        case "Move Up":
                            // Sets the graphic red at once, then tweens it back to white over 0.5
                            // seconds; SetUpdate(true) makes the tween ignore Time.timeScale, so
                            // it still plays while the game is paused.
                            PlayerInputsManager.instance.ui_keySetting.up.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.up.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Move Down":
                            PlayerInputsManager.instance.ui_keySetting.down.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.down.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Move Left":
                            PlayerInputsManager.instance.ui_keySetting.left.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.left.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Move Right":
                            PlayerInputsManager.instance.ui_keySetting.right.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.right.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Dash":
                            PlayerInputsManager.instance.ui_keySetting.dash.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.dash.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Melee":
                            PlayerInputsManager.instance.ui_keySetting.melee.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.melee.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Action":
                            PlayerInputsManager.instance.ui_keySetting.action.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.action.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Switch":
                            PlayerInputsManager.instance.ui_keySetting.switchCharacter.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.switchCharacter.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        case "Zoom":
                            PlayerInputsManager.instance.ui_keySetting.zoom.targetGraphic.color = new UnityEngine.Color(1, 0, 0);
                            PlayerInputsManager.instance.ui_keySetting.zoom.targetGraphic.DOColor(new UnityEngine.Color(1, 1, 1), 0.5f).SetUpdate(true);
                            break;
                        default:
                            break;
                    }
                }
            }
        };

        return playerInputs;
    }
}
