/*
 * Checks walking, keys and doors, the inventory, pads and the end screen by driving input through
 * the Play helpers and reading tiles, lights, UI and the logged output. Sounds are asserted as
 * text lines in output, and door state as tiles on the Doors and Walls tilemaps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;
using Xunit;

public class WalkTests : Play
{
    [Fact]
    public void PlayerWalksTheCameraFollowsAndAWallCrashes()
    {
        // D then Up for 0.2 s each, plus one step, is expected to land the player at (1.5, 1.5)
        // with the camera on him. With canMove false the same input leaves him there.
        Hold(KeyCode.D, 0.2f);
        Hold(KeyCode.UpArrow, 0.2f);
        Engine.Step();
        Near(new Vector3(1.5f, 1.5f), At("Player"));
        Near(At("Player"), At("Main Camera"));
        Find<PlayerController>("Player").canMove = false;
        Hold(KeyCode.D, 0.2f);
        Near(new Vector3(1.5f, 1.5f), At("Player"));
        Find<PlayerController>("Player").canMove = true;
        // From the Lantern, half a second of D runs into a wall and logs the crash sound at volume
        // 1.
        Stand("Lantern");
        Hold(KeyCode.D, 0.5f);
        Assert.Contains("Sound: crash (volume 1)", output.ToString());
    }

    [Fact]
    public void KeyOpensItsDoorAndLeavesTheInventory()
    {
        Tilemap doors = Find<Tilemap>("Doors");
        // Holding D for 0.45 s reaches Key1: it is picked up, logged and listed as key_1. The
        // player is then expected to stay still for the next 0.5 s.
        Hold(KeyCode.D, 0.45f);
        Assert.Contains("Sound: key pickup", output.ToString());
        Assert.False(Shown("Key1"));
        Assert.Equal(new[] { "key_1" }, Items());
        Vector3 picked = At("Player");
        Engine.Run(0.5f);
        Near(picked, At("Player"));
        // The first Space shows the key message and the second closes it before the walk on to the
        // door.
        Press(KeyCode.Space);
        Assert.Equal("You find a key.", Text("KeyPanel"));
        Press(KeyCode.Space);
        Assert.False(Shown("KeyPanel"));
        Hold(KeyCode.D, 0.6f);
        Press(KeyCode.Space);
        Assert.Contains("Sound: door open", output.ToString());
        // Opening uses the key up: both door tiles at x = 6, y 0 and 1, are removed and the
        // inventory is empty.
        Assert.False(doors.HasTile(new Vector3Int(6, 0, 0)) || doors.HasTile(new Vector3Int(6, 1, 0)));
        Assert.Empty(Items());
    }

    [Fact]
    public void DoorStaysLockedWithoutItsKeyAndDoor10OpensItsWallsToo()
    {
        Tilemap doors = Find<Tilemap>("Doors");
        Tilemap walls = Find<Tilemap>("Walls");
        // Without Key10 the door only logs the locked sound, and its tile stays.
        Stand("Door10");
        Press(KeyCode.Space);
        Assert.Contains("Sound: door locked", output.ToString());
        Assert.True(doors.HasTile(new Vector3Int(15, 0, 0)));
        Stand("Key10");
        Press(KeyCode.Space);
        Press(KeyCode.Space);
        Stand("Door10");
        Press(KeyCode.Space);
        // Door10 clears door tiles y 0 to 1 and also wall tiles y 0 to 2 in column 15.
        Assert.DoesNotContain(new[] { 0, 1 }, y => doors.HasTile(new Vector3Int(15, y, 0)));
        Assert.DoesNotContain(new[] { 0, 1, 2 }, y => walls.HasTile(new Vector3Int(15, y, 0)));
    }

    [Fact]
    public void ItemTakesOneSlotOnceAndTheManagerOutlivesSceneLoads()
    {
        Stand("Lantern");
        InventoryManager manager = InventoryManager.Instance;
        // Even after standing at the Lantern, adding lantern must give a single Lantern slot. Its
        // image ends with local scale (0.5, 0.5, 1) although Vector3.one was passed.
        manager.AddItem("lantern", new Sprite("Lantern"), Vector3.one);
        Assert.Equal(new[] { "Lantern" }, Items());
        Assert.Equal(new Vector3(0.5f, 0.5f, 1f), Find<UnityEngine.UI.Image>("Slot(Clone)").rectTransform.localScale);
        // Loading Maze1 must keep the same InventoryManager instance and its items. RemoveItem
        // shows in the list after one step.
        Engine.LoadScene("Maze1");
        Engine.Run(0.1f);
        Assert.Same(manager, InventoryManager.Instance);
        Assert.Equal(new[] { "Lantern" }, Items());
        manager.RemoveItem("lantern");
        Engine.Step();
        Assert.Empty(Items());
    }

    [Fact]
    public void PadTakesThePlayerToItsEndAndFadesTheLightsUp()
    {
        Light2D light = Find<Light2D>("PlayerLight");
        Stand("Pad");
        Near(At("PadEnd"), At("Player"));
        // Right after the pad the player light is below 0.1, and after 1.1 s it is back at 1.18.
        Assert.True(light.intensity < 0.1f);
        Engine.Run(1.1f);
        Assert.Equal(1.18f, light.intensity);
    }

    [Fact]
    public void EndOfTheGameShowsTheEndCanvas()
    {
        Stand("Exit");
        Assert.True(Shown("EndCanvas"));
    }

    [Fact]
    public void SpaceClicksTheEndCanvasButtonBackToTheMainMenu()
    {
        Stand("Exit");
        // Space activates the end canvas button, and three seconds later the main menu is shown.
        Press(KeyCode.Space);
        Engine.Run(3f);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void PromptShowsOnlyWhileThePlayerIsNear()
    {
        Assert.False(Shown("Prompt"));
        Stand("NPC");
        Assert.True(Shown("Prompt"));
        Stand("Pad");
        Assert.False(Shown("Prompt"));
    }
}
