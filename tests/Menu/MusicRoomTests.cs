/*
 * Audio tests on hand-built rigs: a menu with a six-track music room, a BGM started during
 * another's fade, and a level that starts its BGM and plays a click on a button. PlayingBgm
 * returns the clip of the manager's loop source only while it plays, so a stopped source reads as
 * null. Each test activates its root last and runs the frame loop long enough for fades to finish
 * before asserting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MusicRoomTests : GameTest
{
    static AudioClip PlayingBgm() => AudioManager.instance.bgmAudios.loop.isPlaying ? AudioManager.instance.bgmAudios.loop.clip : null;

    /// <summary>
    /// Adds the panel type together with an Animator and a CanvasGroup; used for the room and for
    /// the main panel, logo and extras it hides and restores.
    /// </summary>
    static T Panel<T>(GameObject root) where T : Component
    {
        T panel = SettingsRig.Add<T>(root);
        panel.gameObject.AddComponent<Animator>();
        panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    /// <summary>A track row template: a button with title, artist, origin and description labels.</summary>
    static GameObject RowTemplate(GameObject root)
    {
        UI_MusicContent row = SettingsRig.Add<UI_MusicContent>(root, "Row");
        row.button = row.gameObject.AddComponent<Button>();
        row.title = SettingsRig.Text(row.gameObject, "Title");
        row.aritist = SettingsRig.Text(row.gameObject, "Artist");
        row.origin = SettingsRig.Text(row.gameObject, "Origin");
        row.desc = SettingsRig.Text(row.gameObject, "Desc");
        row.gameObject.SetActive(false);
        return row.gameObject;
    }

    [Fact]
    public void TheMusicRoomPagesItsTracksPlaysTheClickedOneAndBackRestoresTheMenuBgm()
    {
        SettingsRig.Audio();
        GameObject root = SettingsRig.Root("Menu");
        UI_MenuAudioSources sources = root.AddComponent<UI_MenuAudioSources>();
        sources.bgm = SettingsRig.Bgm("Menu BGM");
        UI_MenuAudioController menuAudio = root.AddComponent<UI_MenuAudioController>();
        menuAudio.uiAudioObj = root;
        menuAudio.audioSources = sources;

        UI_MusicRoom room = Panel<UI_MusicRoom>(root);
        room.audioObj = root;
        room.audioSources = sources;
        room.template = RowTemplate(root);
        room.content = SettingsRig.Add<RectTransform>(root, "Content");
        room.pageIndexTemplate = SettingsRig.Button(root, "PageIndex").gameObject;
        room.pageTransform = SettingsRig.Add<RectTransform>(root, "Pages");
        // Six tracks on pages of five give two pages: rows 0-4 on page 1 and row 5 on page 2.
        for (int i = 0; i < 6; i++)
            room.musicList.Add(new UI_MusicRoom.Music { title = "Track " + i, audio = SettingsRig.Bgm("Track " + i) });
        room.mainPanel = Panel<UI_MainPanel>(root);
        room.gameLogo = Panel<UI_GameLogo>(root);
        room.extraElements = Panel<UI_ExtraElements>(root);
        root.SetActive(true);
        // 2.5 s lets the menu BGM start before the first check.
        FrameLoop.RunSeconds(2.5f);
        Assert.Equal(sources.bgm.loop.clip, PlayingBgm());

        bool[] Shown() => room.musicContentList.Select(r => r.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { "1", "2" }, room.pageList.Select(p => p.GetComponentInChildren<Text>().text));
        Assert.Equal(new[] { true, true, true, true, true, false }, Shown());
        Assert.Equal("Track 3", room.musicContentList[3].title.text);
        // Page 2 hides rows 0-4 and shows row 5, whose navigation has nothing above and page 1's
        // button below.
        room.pageList[1].onClick.Invoke();
        Assert.Equal(new[] { false, false, false, false, false, true }, Shown());
        Navigation nav = room.musicContentList[5].button.navigation;
        Assert.Equal((null, room.pageList[0]), (nav.selectOnUp, nav.selectOnDown));

        // Clicking a row switches the BGM to that track and tints its title (255, 196, 39).
        room.musicContentList[5].button.onClick.Invoke();
        FrameLoop.RunSeconds(2.5f);
        Assert.Equal(room.musicList[5].audio.loop.clip, PlayingBgm());
        Assert.Equal(new Color(1, 196f / 255f, 39f / 255f), room.musicContentList[5].title.color);

        // Back restores the menu BGM, sets playingIndex to -1, turns the title white again and
        // makes the main panel interactable.
        room.Back();
        FrameLoop.RunSeconds(2.5f);
        Assert.Equal(sources.bgm.loop.clip, PlayingBgm());
        Assert.Equal((-1, Color.white), (room.playingIndex, room.musicContentList[5].title.color));
        Assert.True(room.mainPanel.GetComponent<CanvasGroup>().interactable);
    }

    [Fact]
    public void BgmStartedWhileTheLastOneFadesOutPlaysOnAtFullVolume()
    {
        SettingsRig.Audio();
        GameObject root = SettingsRig.Root("Menu");
        root.SetActive(true);
        AudioManager.instance.BGMPlay(root, SettingsRig.Bgm("Old"));
        // Starting New halfway through Old's 1 s fade must not inherit the lowered volume: 1.5 s
        // later the loop source plays New at volume 1.
        AudioManager.instance.BGMFadeOut(1f);
        FrameLoop.RunSeconds(0.5f);
        BGMAudioSource next = SettingsRig.Bgm("New", 0.5f);
        AudioManager.instance.BGMPlay(root, next);
        FrameLoop.RunSeconds(1.5f);
        Assert.Equal(next.loop.clip, PlayingBgm());
        Assert.Equal(1f, AudioManager.instance.bgmAudios.loop.volume);
    }

    [Fact]
    public void ALevelStartsItsBgmAndItsButtonsClick()
    {
        SettingsRig.Audio();
        GameObject root = SettingsRig.Root("Level");
        root.AddComponent<StartBgmInstance>().startBgm = SettingsRig.Bgm("Level BGM");
        UI_GameAudioSources sources = root.AddComponent<UI_GameAudioSources>();
        sources.click = root.AddComponent<AudioSource>();
        sources.click.playOnAwake = false;
        // 100 samples at 1000 Hz last 0.1 s, so by the 0.2 s check the extra source playing the
        // click has been removed and the count is back to sources0.
        sources.click.clip = AudioClip.Create("click", 100, 1, 1000, false);
        UI_GameAudioController audio = root.AddComponent<UI_GameAudioController>();
        audio.uiAudioObj = root;
        audio.audioSources = sources;
        Button resume = SettingsRig.Button(root, "Resume");
        audio.buttonList.Add(resume);
        root.SetActive(true);
        FrameLoop.RunSeconds(2.5f);
        Assert.Equal(StartBgmInstance.instance.startBgm.loop.clip, PlayingBgm());

        // Counting sources first shows the click plays on an added AudioSource that goes away
        // afterwards.
        int sources0 = root.GetComponents<AudioSource>().Length;
        resume.onClick.Invoke();
        Assert.Contains(root.GetComponents<AudioSource>(), s => s.clip == sources.click.clip && s.isPlaying);
        FrameLoop.RunSeconds(0.2f);
        Assert.Equal(sources0, root.GetComponents<AudioSource>().Length);
    }
}
