/*
 * Lets a UI Button be pressed by a player input action as well as by clicking, fading its graphic
 * to the button's pressed color on press and back to normal on release. Start picks the Submit,
 * Cancel or Pause action from PlayerInputsManager, so that manager must exist before Start runs. A
 * static flag shared by every KeyButton allows one hotkey click per frame and is cleared in
 * LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using InControl;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class KeyButton : MonoBehaviour
{
    public KeyButtonCode key;
    public Button button { get; private set; }

    /// <summary>
    /// Set by a hotkey invoke or a click; any KeyButton whose Update runs after that in the same
    /// frame skips its hotkey, so one press of a shared action clicks only one button.
    /// </summary>
    private static bool hasInvoked = false;
    PlayerAction playerAction;
    private Graphic targetGraphic;
    private Color normalColor;
    public bool enableHotkey = true;

    public enum KeyButtonCode
    {
        SUBMIT,
        CANCEL,
        PAUSE
    }


    void Awake()
    {
        button = GetComponent<Button>();
        targetGraphic = GetComponent<Graphic>();

        button.onClick.AddListener(() => { OnClick(); } );

    }

    private void Start()
    {
        switch (key)
        {
            case KeyButtonCode.SUBMIT:
                playerAction = PlayerInputsManager.instance.playerInputs.Submit;
                break;
            case KeyButtonCode.CANCEL:
                playerAction = PlayerInputsManager.instance.playerInputs.Cancel;
                break;
            case KeyButtonCode.PAUSE:
                playerAction = PlayerInputsManager.instance.playerInputs.Pause;
                break;
            default:
                Debug.Log("KeyCodeButton Error");
                break;
        }
    }

    void Update()
    {
        if (button.IsInteractable())
        {
            if (playerAction.WasPressed)
            {
                if(enableHotkey && !hasInvoked)
                {
                    hasInvoked = true;
                    button.onClick.Invoke();
                    StartColorTween(button.colors.pressedColor, false);
                }
            }
            else if (playerAction.WasReleased)
            {
                // Release restores the normal color even when enableHotkey is off.
                StartColorTween(button.colors.normalColor, false);
            }
        }
    }

    

    void OnClick()
    {
        hasInvoked = true;
    }


    void StartColorTween(Color targetColor, bool instant)
    {
        if (targetGraphic != null)
        {
            targetGraphic.CrossFadeColor(targetColor, instant ? 0f : button.colors.fadeDuration, true, true);
        }
    }

    void LateUpdate()
    {
        hasInvoked = false;
    }

}
