/*
 * Checks that the volume sliders write the audio section of the XML config and the mixer, and that
 * a new start reads them back. ConfigPanel builds a panel with three 0-100 sliders and up and down
 * buttons, and Saved reads one node from the config file.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VolumeSettingsTests : GameTest, IDisposable
{
    // Volumes saved here must not reach later tests.
    void IDisposable.Dispose() { SettingsRig.FreshConfig(); Dispose(); }

    static UI_ConfigPanel ConfigPanel()
    {
        SettingsRig.Audio();
        GameObject root = SettingsRig.Root("ConfigPanel");
        root.AddComponent<Animator>();
        root.AddComponent<CanvasGroup>();
        UI_ConfigPanel panel = root.AddComponent<UI_ConfigPanel>();
        Slider Slider(string name) { Slider s = SettingsRig.Add<Slider>(root, name); s.maxValue = 100; return s; }
        panel.masterVolume = Slider("Master");
        panel.bgmVolume = Slider("BGM");
        panel.seVolume = Slider("SE");
        panel.masterUp = SettingsRig.Button(root, "MasterUp");
        panel.masterDown = SettingsRig.Button(root, "MasterDown");
        panel.bgmUp = SettingsRig.Button(root, "BgmUp");
        panel.bgmDown = SettingsRig.Button(root, "BgmDown");
        panel.seUp = SettingsRig.Button(root, "SeUp");
        panel.seDown = SettingsRig.Button(root, "SeDown");
        root.SetActive(true);
        FrameLoop.Step();
        return panel;
    }

    static string Saved(string node)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(SettingsRig.ConfigFile);
        return doc.SelectSingleNode("/config/audio/" + node).InnerText;
    }

    [Fact]
    public void VolumesSetOnThePanelAreSavedAndComeBackOnTheNextStart()
    {
        SettingsRig.FreshConfig();
        UI_ConfigPanel panel = ConfigPanel();
        Assert.Equal(100f, panel.masterVolume.value);
        // A fresh config starts master at 100, which the mixer holds at 0 dB.
        Assert.Equal(0f, SettingsRig.Mixer("Master"), 3);

        // One down click lowers master from 100 to 90; the slider values are set directly, and
        // each change is saved at once.
        panel.masterDown.onClick.Invoke();
        panel.bgmVolume.value = 50;
        panel.seVolume.value = 0;
        Assert.Equal(new[] { "90", "50", "0" }, new[] { Saved("master"), Saved("bgm"), Saved("sfx") });
        // The expected levels match 60 × log10(v / 100): 90 gives -2.7455 dB and 50 gives -18.062
        // dB, while 0 gives the -80 dB floor.
        Assert.Equal(-2.7455f, SettingsRig.Mixer("Master"), 2);
        Assert.Equal(-18.062f, SettingsRig.Mixer("BGM"), 2);
        Assert.Equal(-80f, SettingsRig.Mixer("SFX"));

        // A second panel built after Reset must get its values from the file, not from the first
        // panel.
        FrameLoop.Reset();
        SettingsRig.Inputs();
        panel = ConfigPanel();
        Assert.Equal(new[] { 90f, 50f, 0f }, new[] { panel.masterVolume.value, panel.bgmVolume.value, panel.seVolume.value });
        Assert.Equal(-2.7455f, SettingsRig.Mixer("Master"), 2);
        Assert.Equal(-18.062f, SettingsRig.Mixer("BGM"), 2);
        Assert.True(SettingsRig.Mixer("SFX") <= -80f, "a saved 0 mutes the SFX group");
    }
}
