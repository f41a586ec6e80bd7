using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveFileTests : GameTest
{
    /// <summary>The title menu's reset button and the confirm dialog it opens.</summary>
    static UI_Modal ResetDialog(out Button reset, out CanvasGroup mainPanel)
    {
        SettingsRig.Audio();
        GameObject root = SettingsRig.Root("Menu");
        UI_MenuAudioSources sources = root.AddComponent<UI_MenuAudioSources>();
        sources.click = root.AddComponent<AudioSource>();
        sources.bgm = SettingsRig.Bgm("Menu BGM");
        UI_MenuAudioController audio = root.AddComponent<UI_MenuAudioController>();
        audio.uiAudioObj = root;
        audio.audioSources = sources;

        UI_Modal modal = SettingsRig.Add<UI_Modal>(root, "Modal");
        modal.cg = modal.gameObject.AddComponent<CanvasGroup>();
        modal.title = SettingsRig.Text(root, "Title");
        modal.content = SettingsRig.Text(root, "Content");
        modal.yesButton = SettingsRig.Button(root, "Yes");
        modal.noButton = SettingsRig.Button(root, "No");
        modal.uiAudioCtl = audio;
        mainPanel = SettingsRig.Add<CanvasGroup>(root, "MainPanel");
        modal.unableCanvas = new[] { mainPanel };
        reset = SettingsRig.Button(root, "ResetSave");
        reset.onClick.AddListener(modal.SaveButtonEvent);
        root.SetActive(true);
        FrameLoop.Step();
        return modal;
    }

    static XmlElement Save()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(SettingsRig.SaveFile);
        return doc.DocumentElement;
    }

    /// <summary>The layout CreateNewSave documents: level 1, no pieces or skills, 11x2 Kogasa levels,
    /// Tenshi and Mystia allowed, nothing unlocked, no points.</summary>
    static void AssertNewSave()
    {
        XmlElement root = Save();
        Assert.Equal(new[] { "gameProgress", "magicPiecesCount", "magicPiecesCollision", "magicPiecesSkills", "pointSkills", "allowCharacterList", "unlockCharacterList", "point" },
            root.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        Assert.Equal("1", root["gameProgress"].GetAttribute("levelProgress"));
        Assert.Equal("0,0", root["magicPiecesCount"].GetAttribute("got") + "," + root["magicPiecesCount"].GetAttribute("paid"));
        XmlNodeList pieces = root["magicPiecesCollision"].ChildNodes;
        Assert.Equal(50, pieces.Count);
        Assert.All(pieces.Cast<XmlElement>().Select((p, i) => (p, i)), x => Assert.Equal((x.i.ToString(), "false"), (x.p.GetAttribute("id"), x.p.InnerText)));
        Assert.Equal(Enumerable.Repeat("0", 5), root["magicPiecesSkills"].ChildNodes.Cast<XmlNode>().Select(n => n.InnerText));
        XmlNodeList characters = root["pointSkills"].ChildNodes;
        Assert.Equal(11, characters.Count);
        Assert.All(characters.Cast<XmlNode>(), c => Assert.Equal(new[] { "0", "0" }, c.ChildNodes.Cast<XmlNode>().Select(s => s.InnerText)));
        Assert.Equal("2,6", root["allowCharacterList"].InnerText);
        Assert.Equal("", root["unlockCharacterList"].InnerText);
        Assert.Equal("0", root["point"].InnerText);
    }

    [Fact]
    public void TheResetDialogRecreatesANewSaveOnYesAndKeepsTheSaveOnNo()
    {
        ClearDataFolder();
        SettingsRig.Inputs();
        PlayerData.LevelProgress = 3;
        SaveLoad.SetLevelProgress();
        SaveLoad.SetPoint(120f);
        SaveLoad.SetPiece(5, true);
        PlayerData.LoadSaveData();
        UI_Modal modal = ResetDialog(out Button reset, out CanvasGroup mainPanel);

        reset.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(("警  告", 1f), (modal.title.text, modal.cg.alpha));
        Assert.False(mainPanel.interactable);
        modal.noButton.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        Assert.True(mainPanel.interactable);
        Assert.Equal(3, SaveLoad.GetLevelProgress());

        reset.onClick.Invoke();
        modal.yesButton.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        AssertNewSave();
        Assert.Equal((1, 0f, 0), (PlayerData.LevelProgress, PlayerData.Point, PlayerData.PieceCount));
        Assert.False(modal.cg.interactable);
        Assert.True(mainPanel.interactable);
    }

    [Fact]
    public void EachSetterWritesAValueThatReadsBack()
    {
        ClearDataFolder();
        SettingsRig.Inputs();
        PlayerData.LoadSaveData();

        PlayerData.LevelProgress = 4;
        SaveLoad.SetLevelProgress();
        Assert.Equal(4, SaveLoad.GetLevelProgress());

        SaveLoad.SetPiece(7, true);
        PlayerData.Piece = SaveLoad.GetAllPiece();
        PlayerData.tempPiece = new List<int> { 3 };
        SaveLoad.SavePiece();
        Assert.Equal(new[] { 3, 7 }, SaveLoad.GetAllPiece().Select((got, i) => got ? i : -1).Where(i => i >= 0));

        PlayerData.ByakurenSystemSaveData = new bool[5, 3];
        PlayerData.ByakurenSystemSaveData[1, 2] = true;
        PlayerData.ByakurenSystemSaveData[4, 0] = true;
        SaveLoad.SetSkill();
        Assert.Equal(PlayerData.ByakurenSystemSaveData, SaveLoad.GetSkill());

        PlayerData.KogasaSystemSaveData = new int[11, 2];
        PlayerData.KogasaSystemSaveData[0, 1] = 1;
        PlayerData.KogasaSystemSaveData[10, 0] = 2;
        SaveLoad.SetKogasaSystemData();
        Assert.Equal(PlayerData.KogasaSystemSaveData, SaveLoad.GetKogasaSystemData());

        PlayerData.unlockCharacterList = new List<CharacterType> { CharacterType.MYSTIA, CharacterType.TENSHI, CharacterType.MYSTIA };
        PlayerData.allowCharacterList = new List<CharacterType> { CharacterType.REIMU, CharacterType.UTSUHO };
        SaveLoad.SetIkuSystemListData(false);
        SaveLoad.SetIkuSystemListData(true);
        Assert.Equal(new[] { CharacterType.TENSHI, CharacterType.MYSTIA }, SaveLoad.GetIkuSystemListData(false));
        Assert.Equal(new[] { CharacterType.REIMU, CharacterType.UTSUHO }, SaveLoad.GetIkuSystemListData(true));

        PlayerData.Point = 12.5f;
        SaveLoad.SetPoint();
        Assert.Equal(12.5f, SaveLoad.GetPoint());
        SaveLoad.SetPoint(300f);
        Assert.Equal(300f, SaveLoad.GetPoint());
    }
}
