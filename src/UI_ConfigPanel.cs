/*
 * Drives the audio settings panel, which has three sliders for master, music and sound-effect
 * volume, each with up and down buttons. Every slider change stores the raw value in PlayerData
 * and sends a decibel value to AudioManager. Awake wires the listeners and leaves the panel
 * transparent, unresponsive and with its Animator off. Start then loads the saved values into the
 * sliders and applies them. ShowUI and HideUI play Animator states and toggle input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI_ConfigPanel : MonoBehaviour
{
    public bool isShown;
    // 动画组件
    private Animator thisAnimator;
    // UICanvas组
    private CanvasGroup thisCanvasGroup;
    // Animator参数
    private int hashShow, hashHide;

    public Slider masterVolume;
    public Button masterUp, masterDown;
    public Slider bgmVolume;
    public Button bgmUp, bgmDown;
    public Slider seVolume;
    public Button seUp, seDown;

    private void Awake()
    {
        masterVolume.onValueChanged.AddListener(SliderOnChange(masterVolume));
        bgmVolume.onValueChanged.AddListener(SliderOnChange(bgmVolume));
        seVolume.onValueChanged.AddListener(SliderOnChange(seVolume));

        masterUp.onClick.AddListener(SliderAction(masterVolume, true));
        masterDown.onClick.AddListener(SliderAction(masterVolume, false));
        bgmUp.onClick.AddListener(SliderAction(bgmVolume, true));
        bgmDown.onClick.AddListener(SliderAction(bgmVolume, false));
        seUp.onClick.AddListener(SliderAction(seVolume, true));
        seDown.onClick.AddListener(SliderAction(seVolume, false));

        thisAnimator = GetComponent<Animator>();
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0;
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
        // With the Animator disabled, the zero alpha set above holds until ShowUI or HideUI turns
        // the Animator on to play a state.
        thisAnimator.enabled = false;

        hashShow = Animator.StringToHash("Show");
        hashHide = Animator.StringToHash("Hide");
    }

    private void Start()
    {
        masterVolume.value = PlayerData.masterVolume;
        bgmVolume.value = PlayerData.bgmVolume;
        seVolume.value = PlayerData.sfxVolume;

        // A slider raises onValueChanged only when its value actually changes, so a saved value
        // equal to the slider's starting value would never reach AudioManager; these calls apply
        // all three levels either way.
        AudioManager.instance.SetMasterVolume(VolumeChange(masterVolume.value));
        AudioManager.instance.SetBGMVolume(VolumeChange(bgmVolume.value));
        AudioManager.instance.SetSFXVolume(VolumeChange(seVolume.value));
    }

    public void ShowUI()
    {
        // isShown makes a second ShowUI a no-op rather than restarting the Show state.
        if(!isShown)
        {
            isShown = true;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashShow);
            thisCanvasGroup.interactable = true;
            thisCanvasGroup.blocksRaycasts = true;
        }
    }

    public void HideUI()
    {
        if(isShown)
        {
            isShown = false;
            thisAnimator.enabled = true;
            thisAnimator.Play(hashHide);
            thisCanvasGroup.interactable = false;
            thisCanvasGroup.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// EnableUI and DisableUI change input only and leave isShown, alpha and animation as they are;
    /// SetKeys uses this to freeze the panel while it stays on screen.
    /// </summary>
    public void EnableUI()
    {
        thisCanvasGroup.interactable = true;
        thisCanvasGroup.blocksRaycasts = true;
    }

    public void DisableUI()
    {
        thisCanvasGroup.interactable = false;
        thisCanvasGroup.blocksRaycasts = false;
    }

    // 确认键
    public void Back()
    {
        HideUI();
    }
    // 设置键位键
    public void SetKeys()
    {
        DisableUI();
    }

    public static float VolumeChange(float val)
    {
        // Linear slider value to decibels; e.g. val 1 gives (0 - 1) * 60 - 60 = -120, val 10 gives
        // -60, and val 0 gives negative infinity; any result at or below -60 is muted to -80.
        float decibel = (Mathf.Log10(val) - 1) * 60 - 60;
        // Above the mute threshold the level rises 60 dB per tenfold step, e.g. val 100 gives (2 -
        // 1) * 60 - 60 = 0.
        if(decibel <= -60) decibel = -80;
        return decibel;
    }

    private UnityAction<float> SliderOnChange(Slider slider)
    {
        return
        (float val) =>
        {
            // 静音 at or below -60 is done by VolumeChange.
            float decibel = VolumeChange(val);

            // Sliders are matched by reference, so any slider other than bgmVolume or seVolume is
            // treated as master.
            if(slider == bgmVolume)
            {
                PlayerData.bgmVolume = val;
                AudioManager.instance.SetBGMVolume(decibel);
            }
            else if(slider == seVolume)
            {
                PlayerData.sfxVolume = val;
                AudioManager.instance.SetSFXVolume(decibel);
            }
            else
            {
                PlayerData.masterVolume = val;
                AudioManager.instance.SetMasterVolume(decibel);
            }
        };
    }

    private UnityAction SliderAction(Slider slider, bool isUp)
    {
        return
        () =>
        {
            SliderButton(slider, isUp);
        };
    }

    private void SliderButton(Slider slider, bool isUp)
    {
        // Each press moves a tenth of the slider's range, e.g. 10 for a 0 to 100 slider. The
        // slider clamps at its ends, and the assignment reaches PlayerData and AudioManager
        // through SliderOnChange.
        float sliderRange = slider.maxValue - slider.minValue;
        if(isUp)
        {
            slider.value += 0.1f * sliderRange;
        }
        else
        {
            slider.value -= 0.1f * sliderRange;
        }
    }
}
