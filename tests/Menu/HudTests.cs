using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    static UI_SpellEffect SpellEffect(GameObject root)
    {
        UI_SpellEffect spell = SettingsRig.Add<UI_SpellEffect>(root, "SpellEffect");
        spell.cutInFrame = SettingsRig.Add<RectTransform>(spell.gameObject, "CutInFrame");
        spell.cutIn = SettingsRig.Add<Image>(spell.cutInFrame.gameObject, "CutIn");
        spell.spellText = SettingsRig.Text(spell.gameObject, "SpellName");
        spell.cutInObject = SettingsRig.Add<Image>(spell.gameObject, "Back");
        spell.gameObject.SetActive(false);
        return spell;
    }

    static UI_Mission MissionPanel(GameObject root)
    {
        UI_Mission panel = SettingsRig.Add<UI_Mission>(root, "UI_Mission");
        panel.missionObj = SettingsRig.Add<RectTransform>(panel.gameObject, "MissionObj").gameObject;
        panel.title = SettingsRig.Text(panel.missionObj, "Title");
        panel.missionText = SettingsRig.Text(panel.missionObj, "Message");
        panel.extraText = SettingsRig.Text(panel.missionObj, "Extra");
        return panel;
    }

    static MissionSystem Missions(GameObject root, params string[] names)
    {
        MissionSystem system = root.AddComponent<MissionSystem>();
        system.missionList = new List<Mission>();
        system.lag = new List<float> { 0.5f, 1f };
        foreach (string name in names)
        {
            Mission m = SettingsRig.Add<Mission>(root, name);
            m.missionName = name;
            m.message = name + " message";
            system.missionList.Add(m);
        }
        return system;
    }

    [Fact]
    public void ASecondCutInRestartsTheSlowMotionAndThePortrait()
    {
        GameObject root = SettingsRig.Root("HUD");
        UI_SpellEffect spell = SpellEffect(root);
        root.SetActive(true);
        FrameLoop.Step();

        spell.CutIn(null, "冻符「Perfect Freeze」");
        FrameLoop.RunSeconds(0.35f);
        spell.CutIn(null, "红符「红色不夜城」");
        FrameLoop.RunSeconds(0.25f);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(Vector2.zero, spell.cutInFrame.anchoredPosition);
        Assert.Equal(1f, spell.cutIn.color.a);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("红符「红色不夜城」", spell.spellText.text);
        FrameLoop.RunSeconds(4f);
        Assert.Equal((new Vector2(-600f, -200f), 0f), (spell.cutInFrame.anchoredPosition, spell.cutIn.color.a));
        Assert.Equal(new Vector2(625f, 0f), spell.spellText.rectTransform.anchoredPosition);
    }

    [Fact]
    public void TheMissionPanelFlashesOutTheDoneMissionBringsInTheNextAfterItsLagAndParksOnAWin()
    {
        SettingsRig.Inputs();
        GameObject root = SettingsRig.Root("Level");
        root.AddComponent<UnitManger>();
        MissionSystem missions = Missions(root, "Mission 1", "Mission 2");
        UI_Mission panel = MissionPanel(root);
        root.SetActive(true);
        FrameLoop.RunSeconds(3.2f);
        Assert.Equal("Mission 1", panel.title.text);
        Assert.Equal(Vector2.zero, panel.missionObj.GetComponent<RectTransform>().anchoredPosition);

        missions.NextMission();
        FrameLoop.RunSeconds(1.2f);
        Assert.Equal("Mission 1", panel.title.text);
        FrameLoop.RunSeconds(0.8f);
        Assert.Equal(new Vector2(250f, 0f), panel.missionObj.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("Mission 1", panel.title.text);
        FrameLoop.RunSeconds(1.5f);
        Assert.Equal(("Mission 2", "Mission 2 message"), (panel.title.text, panel.missionText.text));
        Assert.Equal(Vector2.zero, panel.missionObj.GetComponent<RectTransform>().anchoredPosition);

        missions.NextMission();
        FrameLoop.RunSeconds(5f);
        Assert.Equal(GameState.WIN, missions.gameState);
        Assert.Equal(new Vector2(250f, 0f), panel.missionObj.GetComponent<RectTransform>().anchoredPosition);
    }
}
