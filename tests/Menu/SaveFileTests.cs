/*
 * Checks the title menu's reset-save flow against the XML save file. ResetDialog builds a menu
 * root with click audio, a UI_Modal with yes and no buttons, and a reset button wired to the
 * modal's SaveButtonEvent. While open, the modal disables the main panel's CanvasGroup. The test
 * writes a progressed save and answers no, then yes; AssertNewSave then reads the file back and
 * checks it node by node.
 */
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
        // unableCanvas lists the groups the modal turns off while shown; the test reads
        // mainPanel.interactable to see this.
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
        // The file is read fresh on each call, so the assertions see what is on disk, not what is
        // in PlayerData.
        doc.Load(SettingsRig.SaveFile);
        return doc.DocumentElement;
    }

    /// <summary>The layout CreateNewSave documents: level 1, no pieces or skills, 11x2 Kogasa levels,
    /// Tenshi and Mystia allowed, nothing unlocked, no points.</summary>
    static void AssertNewSave()
    {
        XmlElement root = Save();
        // The child elements must appear in exactly this order.
        Assert.Equal(new[] { "gameProgress", "magicPiecesCount", "magicPiecesCollision", "magicPiecesSkills", "pointSkills", "allowCharacterList", "unlockCharacterList", "point" },
            root.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
        Assert.Equal("1", root["gameProgress"].GetAttribute("levelProgress"));
        Assert.Equal("0,0", root["magicPiecesCount"].GetAttribute("got") + "," + root["magicPiecesCount"].GetAttribute("paid"));
        XmlNodeList pieces = root["magicPiecesCollision"].ChildNodes;
        // Fifty pieces, ids 0 to 49 in document order, each with the text false.
        Assert.Equal(50, pieces.Count);
        Assert.All(pieces.Cast<XmlElement>().Select((p, i) => (p, i)), x => Assert.Equal((x.i.ToString(), "false"), (x.p.GetAttribute("id"), x.p.InnerText)));
        Assert.Equal(Enumerable.Repeat("0", 5), root["magicPiecesSkills"].ChildNodes.Cast<XmlNode>().Select(n => n.InnerText));
        XmlNodeList characters = root["pointSkills"].ChildNodes;
        Assert.Equal(11, characters.Count);
        Assert.All(characters.Cast<XmlNode>(), c => Assert.Equal(new[] { "0", "0" }, c.ChildNodes.Cast<XmlNode>().Select(s => s.InnerText)));
        // allowCharacterList holds two comma-separated values, and unlockCharacterList is empty.
        Assert.Equal("2,6", root["allowCharacterList"].InnerText);
        Assert.Equal("", root["unlockCharacterList"].InnerText);
        Assert.Equal("0", root["point"].InnerText);
    }

    [Fact]
    public void TheResetDialogRecreatesANewSaveOnYesAndKeepsTheSaveOnNo()
    {
        // Starting from an empty data folder, the save is advanced to level 3, 120 points and
        // piece 5, then loaded into PlayerData so the reset has something to undo.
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
        // No leaves the file untouched: progress is still 3.
        Assert.Equal(3, SaveLoad.GetLevelProgress());

        reset.onClick.Invoke();
        // Yes is clicked right after the dialog opens, without waiting for its fade.
        modal.yesButton.onClick.Invoke();
        FrameLoop.RunSeconds(0.3f);
        AssertNewSave();
        // The reset also reloads PlayerData: progress 1, zero points and zero pieces.
        Assert.Equal((1, 0f, 0), (PlayerData.LevelProgress, PlayerData.Point, PlayerData.PieceCount));
        Assert.False(modal.cg.interactable);
        Assert.True(mainPanel.interactable);
    }
}
