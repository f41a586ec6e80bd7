using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MenuSceneRig;

/// <summary>
/// The part of the hub level (Level0) that its shop screens (UI_IkuSystem, UI_KogasaSystem) use:
/// the unit manager, the game HUD camera and canvas they hide, and the confirm dialog (UI_Modal)
/// with the map's click sound. The screen itself is added by the caller under an inactive object,
/// as the scene holds it until a trigger enables it.
/// </summary>
public class HubMenuRig
{
    public GameObject root, gameUiCamera;
    public CanvasGroup gameUiCanvas;
    public UI_Modal modal;

    public static HubMenuRig Build(Action<HubMenuRig, Transform> addScreen)
    {
        var h = new HubMenuRig();
        h.root = new GameObject("Level0");
        h.root.SetActive(false);
        Transform r = h.root.transform;
        Add<UnitManger>(r, "UnitManager");
        Add<EventSystem>(r, "EventSystem");
        Add<AudioManager>(r, "AudioManager").masterMixer = new AudioMixer();
        UI_MenuAudioSources sources = Add<UI_MenuAudioSources>(r, "AudioSources");
        sources.click = sources.gameObject.AddComponent<AudioSource>();
        UI_MapAudioCTL mapAudio = Add<UI_MapAudioCTL>(r, "MapAudio");
        mapAudio.audioSources = sources;
        h.gameUiCamera = new GameObject("GameUiCamera");
        h.gameUiCamera.transform.SetParent(r, false);
        h.gameUiCanvas = Add<CanvasGroup>(r, "GameUiCanvas");

        h.modal = Add<UI_Modal>(r, "Modal");
        h.modal.cg = h.modal.gameObject.AddComponent<CanvasGroup>();
        h.modal.title = Add<Text>(h.modal.transform, "Title");
        h.modal.content = Add<Text>(h.modal.transform, "Content");
        h.modal.yesButton = Btn(h.modal.transform, "Yes");
        h.modal.noButton = Btn(h.modal.transform, "No");
        h.modal.uiMapAudioCtl = mapAudio;

        GameObject screen = new GameObject("Screen");
        screen.transform.SetParent(r, false);
        screen.SetActive(false);
        addScreen(h, screen.transform);
        h.root.SetActive(true);
        return h;
    }

    /// <summary>A UI object (RectTransform) such as a mask or outline that the screens copy.</summary>
    public static GameObject Rect(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.AddComponent<RectTransform>();
        return go;
    }
}
