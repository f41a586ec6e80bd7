/*
 * Drives dialogue through the frame loop and checks it from outside. A proximity trigger plays a
 * speaker's lines on alternating sides of the dialogue UI, and a mission-type trigger holds a
 * finished mission until its dialogue has run. Each test builds systems, HUD and dialogue UI
 * through the rigs, adds missions, then advances time with FrameLoop. It asserts the UI text,
 * player control and the mission pointer.
 */
using UnityEngine;
using Xunit;

public class DialogueTests : GameTest
{
    [Fact]
    public void Walking_up_to_a_speaker_plays_its_lines_in_turn_and_completes_the_dialog_mission()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        MissionsRig.Hud();
        DialogueType3 ui = MissionsRig.DialogueUi();
        PlayerSystem player = Rigs.Player();
        GameObject npc = new GameObject("Mystia");
        npc.transform.position = new Vector3(10, 0, 0);
        SetDialogue talk = MissionsRig.Dialogue(npc, "Hello there.", "<color=red>Bye</color>.");
        // A tall 256 by 1024 texture, so the size check can tell scaling kept the aspect: 128 by
        // 512 is the same 1:4 ratio at half size.
        talk.lines[0].sprite = new DialogueSprite { sprite = Sprite.Create(new Texture2D(256, 1024), new Rect(0, 0, 256, 1024), Vector2.zero) };
        npc.AddComponent<DialogueTrigger>().triggerDistance = 3;
        Mission_Dialog mission = MissionsRig.Mission<Mission_Dialog>("Talk");
        mission.setDialogue = talk;
        system.missionList.Add(mission);
        system.missionList.Add(MissionsRig.Mission<Mission_Survival>("Next"));
        // With the player still far away, IsDialogueCompleted reports true, meaning no dialogue is
        // running yet.
        FrameLoop.RunSeconds(1);
        Assert.True(DialogueType3.IsDialogueCompleted());

        // Puts the player 2 units from the speaker at x = 10, inside its triggerDistance of 3.
        player.transform.position = new Vector3(8, 0, 0);
        FrameLoop.RunSeconds(0.3f);
        Assert.False(DialogueType3.IsDialogueCompleted());
        Assert.Equal("Speaker0", ui.left.name.text);
        Assert.StartsWith("Hello", ui.left.content.text);
        Assert.NotEqual("Hello there.", ui.left.content.text);   // still typing
        Assert.Equal(new Vector2(128, 512), ui.left.characterImage.rectTransform.sizeDelta);   // fitted to the slot's height
        FrameLoop.RunSeconds(0.5f);
        // At 0.8 s after the approach, the whole first line is shown and the left panel has fully
        // faded in.
        Assert.Equal("Hello there.", ui.left.content.text);
        Assert.Equal(1f, ui.left.group.alpha, 2);

        FrameLoop.RunSeconds(2);
        // Rich-text tags are kept in the content text, so the check compares the full markup
        // string.
        Assert.Equal("<color=red>Bye</color>.", ui.right.content.text);
        Assert.Equal("Speaker1", ui.right.name.text);
        FrameLoop.RunSeconds(0.3f);
        Assert.False(DialogueType3.IsDialogueCompleted());
        Input.SetKey(KeyCode.E, true);   // Action cuts the line short
        FrameLoop.Step();
        Input.SetKey(KeyCode.E, false);
        // A few frames after the key goes up, the dialogue is finished and the Dialog mission has
        // moved the pointer from 0 to 1.
        FrameLoop.Run(3);
        Assert.True(DialogueType3.IsDialogueCompleted());
        Assert.Equal(1, system.missionPtr);
    }

    [Fact]
    public void A_mission_with_a_mission_dialogue_ends_only_after_its_dialogue_which_holds_the_player_still()
    {
        Rigs.Systems();
        MissionSystem system = MissionsRig.Missions();
        MissionsRig.Hud();
        DialogueType3 ui = MissionsRig.DialogueUi();
        // Each shown line stays one second, which sets how long the dialogue below keeps the
        // player held.
        ui.lineStayTime = 1;
        PlayerSystem player = Rigs.Player();
        Mission_Survival survive = MissionsRig.Mission<Mission_Survival>("Hold out");
        // The survival condition is met after 1 s. The trigger then waits its 0.5 s delay before
        // starting the dialogue.
        survive.survivalTimer = 1;
        SetDialogue talk = MissionsRig.Dialogue(survive.gameObject, "Well done.");
        // In this mode the test expects player control to be off while the line plays.
        talk.mode = DialogueType3Mode.SwitchPlayerSequence;
        DialogueTrigger trigger = survive.gameObject.AddComponent<DialogueTrigger>();
        trigger.triggerType = DialogueTriggerType.Mission;
        trigger.delay = 0.5f;
        system.missionList.Add(survive);
        system.missionList.Add(MissionsRig.Mission<Mission_Survival>("Next"));

        FrameLoop.RunSeconds(1.2f);
        // At 1.2 s the mission has ended but the trigger is still inside its delay, so control is
        // still on.
        Assert.True(trigger.IsWaitingForPush);
        Assert.True(player.enableControl);
        FrameLoop.RunSeconds(0.5f);
        Assert.StartsWith("We", ui.left.content.text);
        Assert.False(player.enableControl);
        // At 1.7 s the line is typing and control is taken, yet the pointer stays at 0 because the
        // mission waits for its dialogue.
        Assert.Equal(0, system.missionPtr);

        FrameLoop.RunSeconds(1.5f);
        Assert.True(player.enableControl);
        // 1.5 s more covers typing plus the 1 s lineStayTime. Control returns and the next mission
        // becomes current.
        Assert.Equal(1, system.missionPtr);
    }
}
