/*
 * Drives dialogue scenarios through the Play base class. Each test moves the player or presses
 * keys, advances the engine clock, then checks panel visibility, spoken text, player flags, tiles
 * and lights. TeleporterStartHole keeps its counters in static fields, and some tests write them
 * directly to start from a chosen hole count, so the Black and Red results depend on those values.
 * TalkToRedUntilTheOptions is called first by each Red test, so the option keys arrive once the
 * choice is on screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

public class TalkTests : Play
{
    [Fact]
    public void NpcTalkStopsThePlayerAndWalkingAwayEndsIt()
    {
        PlayerController player = Find<PlayerController>("Player");
        Stand("NPC");
        Press(KeyCode.Space);
        Engine.Run(0.3f);
        Assert.True(Shown("NPCPanel"));
        Assert.False(player.canMove);
        // While the panel is open the camera is expected to sit at the NPC. The second Space
        // closes the panel and gives movement back.
        Near(At("NPC"), At("Main Camera"));
        Press(KeyCode.Space);
        Assert.False(Shown("NPCPanel"));
        Assert.True(player.canMove);
        // Space reopens the conversation so that the walk-away path below is checked with the
        // panel open.
        Press(KeyCode.Space);
        Assert.True(Shown("NPCPanel"));
        // Standing on Pad while talking has to close the panel, clear both dialogue flags, leave
        // the speed at 5 and put the camera back on the player.
        Stand("Pad");
        Engine.Run(0.3f);
        Assert.False(Shown("NPCPanel"));
        Assert.True(player.canMove && !player.isInDialogue);
        Assert.Equal(5f, player.moveSpeed);
        Near(At("Player"), At("Main Camera"));
    }

    [Fact]
    public void BlackTalksInTurnAndOpensTheWallAfterNode2()
    {
        Tilemap walls = Find<Tilemap>("Walls");
        Stand("Black");
        // Say collects 27 successive panel readings. Each null in the expected sequence separates
        // one visit's turn from the next.
        Assert.Equal(new[]
        {
            "Oh, you are coming...", "... ...", null,
            "... ...", "So let's get to work.", "Can you see two hole in the front?", "Now you have two choices:", "Let the soul inside you into BLACK", "or WHITE.", null,
            "BLACK means die", "That all :), Now make your choice", null,
            "I have nothing else to say.", "... ...", null,
            "... ...", null, "... ...", null, "... ...", null,
            "... ...", "Alright, Alright...", "WHITE means to keep the soul alive in eternal torment :)", null,
            "I really don't have anything else to say :("
        }, Say("BlackPanel", 27));
        // Only the tile at y = 2 in column x = -23 is expected to remain; y = 0, 1, 3 and 4 must
        // be gone once the talk passes node 2.
        Assert.Equal(new[] { false, false, true, false, false }, new[] { 0, 1, 2, 3, 4 }.Select(y => walls.HasTile(new Vector3Int(-23, y, 0))));
        Assert.True(Find<Light2D>("BlackLight1").enabled && Find<Light2D>("BlackLight2").enabled);
    }

    [Fact]
    public void HoleTakesThePlayerToItsEndAndBlackCountsIt()
    {
        Stand("BlackHole");
        Near(At("BlackHoleEnd"), At("Player"));
        // One black hole entry gives black 1, white 0 and total 1. The reply "One more." is only
        // expected after the one-second run.
        Assert.Equal((1, 0, 1), (TeleporterStartHole.blackCounter, TeleporterStartHole.whiteCounter, TeleporterStartHole.totalTeleportCount));
        Engine.Run(1f);
        Assert.Equal("One more.", Text("BlackPanel"));
    }

    [Fact]
    public void BlackSpeaksAtHoleCounts2_4_5AndAfterThatSendsThePlayerToTheWhiteRoom()
    {
        // Starting from a total of 1, the four entries below bring the total to 2, 3, 4 and 5. The
        // expected lines therefore map to counts 2, 4 and 5, with null at count 3.
        TeleporterStartHole.totalTeleportCount = 1;
        System.Collections.Generic.List<string> said = new System.Collections.Generic.List<string>();
        foreach (string hole in new[] { "WhiteHole", "BlackHole", "WhiteHole", "BlackHole" })
        {
            Stand(hole + "End");
            Hold(KeyCode.A, 0.9f);
            Engine.Run(3f);
            said.Add(Text("BlackPanel"));
            // Space is pressed only when a line was shown, closing it so the next hole's reading
            // starts from a closed panel.
            if (said[said.Count - 1] != null)
            {
                Press(KeyCode.Space);
            }
        }
        Assert.Equal(new[] { "Two more.", null, "Final one.", "At the very end, decide where you should go :)" }, said);
        // After count 5, walking left takes the player past x = -24. Black then speaks three more
        // readings before the player lands in the white room and narration starts.
        Hold(KeyCode.A, 0.9f);
        Assert.True(At("Player").x < -24f);
        Engine.Run(2f);
        Assert.Equal(new[] { "I will fulfill it.", "But you should do some work for me first :)", null }, Say("BlackPanel", 3));
        Near(At("WhiteRoom"), At("Player"));
        Assert.StartsWith("You just need", Text("NarrationPanel"));
        Assert.Equal(1.18f, Find<Light2D>("PlayerLight").intensity);
    }

    [Fact]
    public void NarrationTypesEachLineMovesOnByItselfAndRejectsUnknownNodes()
    {
        BackgroundDialogue narration = Find<BackgroundDialogue>("Narration");
        // Node 0 is typed out over time. After 1.4 s the first line is complete, and 1.5 s later
        // the next line has begun with its first letter. After 11 s more the panel has closed on
        // its own.
        narration.TriggerDialogueNode(0);
        Engine.Run(1.4f);
        Assert.Equal("The work is quite simple :)", Text("NarrationPanel"));
        Engine.Run(1.5f);
        Assert.StartsWith("Y", Text("NarrationPanel"));
        Engine.Run(11f);
        Assert.False(Shown("NarrationPanel"));
        Assert.False(Find<PlayerController>("Player").isDialogueFromNPC);
        // Node 2 is outside the narration's nodes, so only the error text written to output is
        // checked.
        narration.TriggerDialogueNode(2);
        Assert.Contains("Invalid NodeID for dialogue.", output.ToString());
    }

    /// <summary>
    /// Waits one second after standing at Red, then checks that the seventh of eight collected
    /// lines is the choice prompt; callers then rely on the options showing.
    /// </summary>
    private static void TalkToRedUntilTheOptions()
    {
        Stand("Red");
        Engine.Run(1f);
        Assert.Equal("trust me and follow me!", Say("RedPanel", 8)[6]);
    }

    [Fact]
    public void RedOption1PutsHimInTheInventory()
    {
        TalkToRedUntilTheOptions();
        Assert.True(Shown("Option1") && Shown("Option2"));
        // A then Space selects Option1, which must put Red into the inventory, show RedCanvas and
        // hide Red himself.
        Press(KeyCode.A);
        Press(KeyCode.Space);
        Assert.Equal(new[] { "Red" }, Items());
        Assert.True(Shown("RedCanvas"));
        Assert.False(Shown("Red"));
    }

    [Fact]
    public void RedOption2WalksHimToWaypoint19WhereHeTalksOfTheLockedDoorThenTheHelperPage()
    {
        TalkToRedUntilTheOptions();
        Press(KeyCode.D);
        Press(KeyCode.Space);
        // The 9 s run followed by one more second checks that the arrival message does not appear
        // early, then that Red stands exactly on waypoint 19.
        Engine.Run(9f);
        Assert.DoesNotContain("waypoint 19!", output.ToString());
        Engine.Run(1f);
        Assert.Equal(At("RedWaypoint19"), At("Red"));
        Stand("Red");
        Engine.Run(1f);
        Assert.Equal(new[] { "The door is <color=#FF0000>locked!</color>", "Give me a moment to figure out how to fix this issue...", "... ...", null }, Say("RedPanel", 4));
        Assert.False(Find<PlayerController>("Player").isDialogueFromNPC);
        // Leaving through Pad and coming back starts Red's next conversation, whose third line is
        // checked.
        Stand("Pad");
        Stand("Red");
        Engine.Run(1f);
        Assert.Equal("https://maze-helper.example/maze/", Say("RedPanel", 3)[2]);
    }

    [Fact]
    public void RedHasNoSecondOptionOnceTheBlackCountIs5()
    {
        // Setting the static black count to 5 before talking is what leaves only Option1 on
        // screen.
        TeleporterStartHole.blackCounter = 5;
        TalkToRedUntilTheOptions();
        Assert.True(Shown("Option1"));
        Assert.False(Shown("Option2"));
    }
}
