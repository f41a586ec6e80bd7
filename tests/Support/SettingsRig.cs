using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scene pieces for the settings, save and HUD tests (tests/Menu): objects are built under an
/// inactive root so their inspector fields are set before Awake, as when a scene loads.
/// </summary>
public static class SettingsRig
{
    public static string ConfigFile => Path.Combine(GameTest.DataFolder, "config.xml");
    public static string SaveFile => Path.Combine(GameTest.DataFolder, "save.xml");

    public static GameObject Root(string name = "Scene")
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    public static T Add<T>(GameObject root, string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.transform.SetParent(root.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A button drawn by an Image, with a Text label child.</summary>
    public static Button Button(GameObject root, string name = "Button")
    {
        Button button = Add<Image>(root, name).gameObject.AddComponent<Button>();
        GameObject label = new GameObject(name + " label");
        label.transform.SetParent(button.transform, false);
        label.AddComponent<Text>();
        return button;
    }

    public static Text Text(GameObject root, string name = "Text", string text = "")
    {
        Text t = Add<Text>(root, name);
        t.text = text;
        return t;
    }

    /// <summary>The input manager that outlives scenes (loads config.xml), with its event system.</summary>
    public static PlayerInputsManager Inputs()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return new GameObject("PlayerInputsManager").AddComponent<PlayerInputsManager>();
    }

    /// <summary>A config.xml as a first start writes it (default bindings, volumes 100), and key hints
    /// that show the default bindings.</summary>
    public static void FreshConfig()
    {
        if (File.Exists(ConfigFile)) File.Delete(ConfigFile);
        if (!PlayerInputsManager.instance) Inputs();
        PlayerInputsManager.instance.playerInputs.Reset();
        PlayerData.CreateSettingXml();
        StringUtility.SetDict();
    }

    public static AudioManager Audio()
    {
        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.masterMixer = new AudioMixer();
        audio.bgmAudios = new BGMAudioSource();
        return audio;
    }

    public static float Mixer(string parameter)
    {
        AudioManager.instance.masterMixer.GetFloat(parameter, out float value);
        return value;
    }

    /// <summary>A BGM with intro and loop sources on their own object.</summary>
    public static BGMAudioSource Bgm(string name, float introSeconds = 2f)
    {
        GameObject go = new GameObject(name);
        BGMAudioSource bgm = new BGMAudioSource { intro = go.AddComponent<AudioSource>(), loop = go.AddComponent<AudioSource>() };
        bgm.intro.playOnAwake = bgm.loop.playOnAwake = false;
        bgm.intro.clip = AudioClip.Create(name + " intro", (int)(introSeconds * 1000), 1, 1000, false);
        bgm.loop.clip = AudioClip.Create(name + " loop", 60000, 1, 1000, false);
        bgm.loop.loop = true;
        return bgm;
    }

    /// <summary>A level's pause menu (UI_Menu on root): its buttons, the menu area (closed) and the
    /// confirm dialog (hidden) whose text holds the {{action}} placeholder.</summary>
    public static UI_Menu PauseMenu(GameObject root)
    {
        UI_Menu menu = root.AddComponent<UI_Menu>();
        foreach (var f in typeof(UI_Menu).GetFields())
            if (f.FieldType == typeof(Button)) f.SetValue(menu, Button(root, f.Name));
        menu.menuArea = Add<CanvasGroup>(root, "Area");
        menu.areaObj = menu.menuArea.gameObject;
        menu.areaObj.SetActive(false);
        menu.exitMask = Add<RectTransform>(root, "ExitMask").gameObject;
        menu.exitPanel = Add<RectTransform>(root, "ExitPanel");
        menu.exitPanel.gameObject.AddComponent<CanvasGroup>();
        menu.exitPanel.gameObject.AddComponent<UI_SetSelected>().target = menu.exitNoButton.gameObject;
        menu.exitPanel.gameObject.SetActive(false);
        menu.confirmContent = Text(root, "Confirm", "确定要{{action}}吗？");
        return menu;
    }
}
