/*
 * Drives the Iku unlock screen on a hub built by HubMenuRig, with three items: a free one, one at
 * 100 points and one at 300. Open seeds a fresh save with the points and two locked characters,
 * wires every screen field, activates the screen and waits for its fade. The tests then pick an
 * item twice to raise the purchase modal, answer yes, and finish with confirm or cancel. Each test
 * checks PlayerData and the save XML, since confirm must write both and cancel neither.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuSceneRig;

/// <summary>M7: the Iku screen unlocks characters for points; confirm saves, cancel drops the purchase.</summary>
public class IkuSystemTests : GameTest
{
    UI_IkuSystem iku;
    HubMenuRig hub;

    /// <summary>
    /// Points and lists go into the save before the hub is built, so SaveXml already holds them.
    /// The unlock list written here appears there as 4,7, which the refused-purchase test expects
    /// to stay.
    /// </summary>
    void Open(float points)
    {
        NewSave();
        PlayerData.Point = points;
        SaveLoad.SetPoint();
        PlayerData.unlockCharacterList = new List<CharacterType> { CharacterType.CIRNO, CharacterType.REISEN };
        SaveLoad.SetIkuSystemListData(false);
        hub = HubMenuRig.Build((h, screen) =>
        {
            iku = screen.gameObject.AddComponent<UI_IkuSystem>();
            iku.thisCanvasGroup = screen.gameObject.AddComponent<CanvasGroup>();
            iku.thisCamera = new GameObject("IkuCamera");
            iku.infoTitle = Add<Text>(screen, "InfoTitle");
            iku.infoContent = Add<Text>(screen, "InfoContent");
            iku.infoPoint = Add<Text>(screen, "InfoPoint");
            iku.infoPrice = Add<Text>(screen, "InfoPrice");
            iku.unlockMask = HubMenuRig.Rect(screen, "UnlockMask");
            iku.lockMask = HubMenuRig.Rect(screen, "LockMask");
            iku.contentTransform = HubMenuRig.Rect(screen, "Content").transform;
            iku.content = iku.contentTransform.gameObject;
            iku.itemTpl = HubMenuRig.Rect(iku.contentTransform, "ItemTpl");
            Btn(iku.itemTpl.transform, "Button");
            iku.selectedOutlineObj = HubMenuRig.Rect(screen, "Outline");
            iku.cancelBtn = Btn(screen, "Cancel");
            iku.confirmBtn = Btn(screen, "Confirm");
            iku.modal = h.modal;
            iku.gameUiCamera = h.gameUiCamera;
            iku.gameUiCanvas = h.gameUiCanvas;
            h.modal.unableCanvas = new[] { iku.thisCanvasGroup };
            iku.itemList = new List<UI_IkuSystem.IkuItem>
            {
                new UI_IkuSystem.IkuItem { ChType = CharacterType.TENSHI, cost = 0, title = "Tenshi" },
                new UI_IkuSystem.IkuItem { ChType = CharacterType.CIRNO, cost = 100, title = "Cirno" },
                new UI_IkuSystem.IkuItem { ChType = CharacterType.REISEN, cost = 300, title = "Reisen" },
            };
        });
        FrameLoop.Step();
        iku.gameObject.SetActive(true);   // the hub's trigger opens the screen
        FrameLoop.RunSeconds(0.3f);
    }

    Button Item(int i)
    {
        // Skips the hidden template child and returns the button of the i-th spawned item. The
        // tests rely on items spawning in itemList order, so index 1 is Cirno at 100 and index 2
        // is Reisen at 300.
        return iku.contentTransform.Cast<Transform>().Where(t => t.gameObject != iku.itemTpl)
            .Select(t => t.GetComponentInChildren<Button>()).ElementAt(i);
    }

    /// <summary>Picks an item, then picks it again to ask for the purchase.</summary>
    void AskToBuy(int i)
    {
        // The first click only selects the item; a second click on the same item raises the
        // purchase modal, and the extra frame lets the modal update.
        Click(Item(i));
        Click(Item(i));
        FrameLoop.Step();
    }

    void Yes()
    {
        Click(hub.modal.yesButton);
        // 0.4 s lets the modal close before the screen is clicked again.
        FrameLoop.RunSeconds(0.4f);
    }

    [Fact]
    public void ConfirmedPurchaseSavesPointsAndCharacterLists()
    {
        Open(250);
        // The hub's game UI camera is off while this screen is open, and it must be on again after
        // confirm.
        Assert.False(hub.gameUiCamera.activeSelf);
        AskToBuy(1);
        Assert.Contains("100", hub.modal.content.text);
        Yes();
        // The price is only pending: 250 is shown with 100 subtracted in red, and no points are
        // taken until confirm.
        Assert.Equal("250 - <color=red>100</color>", iku.infoPoint.text);
        Click(iku.confirmBtn);
        FrameLoop.RunSeconds(0.3f);

        // 250 - 100 = 150 in both PlayerData and the save. Cirno (4) leaves the unlock list 4,7
        // and joins the allowed list.
        Assert.Equal(150f, PlayerData.Point);
        Assert.Contains("<point>150</point>", SaveXml);
        Assert.Contains("<allowCharacterList>2,4,6</allowCharacterList>", SaveXml);
        Assert.Contains("<unlockCharacterList>7</unlockCharacterList>", SaveXml);
        Assert.True(hub.gameUiCamera.activeSelf);
    }

    [Fact]
    public void ASecondConfirmDuringTheFadeOutTakesNoMorePoints()
    {
        Open(250);
        AskToBuy(1);
        Yes();
        // The second confirm lands one frame into the fade-out, and the 100 points must be taken
        // once, not twice.
        Click(iku.confirmBtn);
        FrameLoop.Step();
        Click(iku.confirmBtn);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(150f, PlayerData.Point);
        Assert.Contains("<point>150</point>", SaveXml);
    }

    [Fact]
    public void PurchaseBeyondThePointsIsRefusedWithTheNotice()
    {
        Open(250);
        // Reisen costs 300 against 250 points, so the modal shows the not-enough-points notice in
        // place of the price, and yes only closes it.
        AskToBuy(2);
        Assert.Contains("你身上点数不够升级！", hub.modal.content.text);
        Yes();
        Click(iku.confirmBtn);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(250f, PlayerData.Point);
        Assert.Contains("<unlockCharacterList>4,7</unlockCharacterList>", SaveXml);
        Assert.DoesNotContain(CharacterType.REISEN, PlayerData.allowCharacterList);
    }

    [Fact]
    public void CancelLeavesTheSaveUnchanged()
    {
        Open(250);
        // A verbatim snapshot: cancel after an accepted purchase must leave the save exactly as it
        // was.
        string before = SaveXml;
        AskToBuy(1);
        Yes();
        Click(iku.cancelBtn);
        FrameLoop.RunSeconds(0.3f);
        Assert.Equal(before, SaveXml);
        Assert.Equal(250f, PlayerData.Point);
        Assert.DoesNotContain(CharacterType.CIRNO, PlayerData.allowCharacterList);
    }
}
