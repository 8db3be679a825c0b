using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    public MenuTests() : base("Start")
    {
    }

    private static float[] Highlights(params string[] buttons) => buttons.Select(b => Find<Image>(b).color.a).ToArray();

    [Fact]
    public void MainMenuHighlightWrapsAndWakeUpLoadsMaze1()
    {
        Press(KeyCode.W);
        Assert.Equal(new[] { 0f, 0f, 1f }, Highlights("Wake Up", "Settings", "Exit"));
        Press(KeyCode.S);
        Press(KeyCode.Space);
        Engine.Run(1f);
        Assert.False(Shown("Player"));
        Engine.Run(2f);
        Assert.True(Shown("Player"));
        string log = output.ToString();
        Assert.True(log.IndexOf("StartSpin") > log.IndexOf("FadeIn") && log.IndexOf("FadeOut") > log.IndexOf("StopSpin") && log.IndexOf("StopSpin") > log.IndexOf("StartSpin"));
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        Press(KeyCode.W);
        Press(KeyCode.Space);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MainMenuSettingsOpenCloseAndHandTheKeysBack()
    {
        Press(KeyCode.S);
        Press(KeyCode.Space);
        Assert.True(Shown("SettingsPanel"));
        Press(KeyCode.W);
        Assert.Equal(new[] { 0f, 1f, 0f }, Highlights("Wake Up", "Settings", "Exit"));
        Press(KeyCode.Space);
        Assert.False(Shown("SettingsPanel"));
        Press(KeyCode.S);
        Assert.Equal(new[] { 0f, 0f, 1f }, Highlights("Wake Up", "Settings", "Exit"));
    }

    [Fact]
    public void GuideLightMovesAtSegmentSpeedsWhileThePlayerIsInItsTrigger()
    {
        Engine.Run(0.5f);
        Assert.InRange(At("GuideLight").x, 0.4f, 0.6f);
        Engine.Run(3f);
        Assert.Equal(new Vector3(2f, 0f), At("GuideLight"));
        Assert.Contains("Light reached waypoint 2!", output.ToString());
        Find<LightMovement>("GuideLight").StartMovement();
        Engine.Run(1f);
        Assert.Equal(new Vector3(4f, 0f), At("GuideLight"));
    }
}

public class PauseTests : Play
{
    [Fact]
    public void PauseResumesAndGoesToTheMainMenu()
    {
        Press(KeyCode.Escape);
        Assert.True(Shown("Pause"));
        Assert.Equal(0f, Time.timeScale);
        Press(KeyCode.Space);
        Assert.False(Shown("Pause"));
        Assert.Equal(1f, Time.timeScale);
        Press(KeyCode.Escape);
        Press(KeyCode.W);
        Press(KeyCode.Space);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(3f);
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void SettingsChangeSlidersWithinRangeAndCloseBackToPause()
    {
        Press(KeyCode.Escape);
        Press(KeyCode.S);
        Press(KeyCode.Space);
        Assert.True(Shown("SettingsPanel"));
        Assert.False(Shown("Pause"));
        for (int i = 0; i < 6; i++)
        {
            Press(KeyCode.D);
        }
        Press(KeyCode.S);
        Press(KeyCode.A);
        Assert.Equal(new[] { 1f, 0.4f }, new[] { Find<Slider>("Volume").value, Find<Slider>("SFX").value });
        Assert.Equal(new[] { false, true, false }, new[] { "Volume", "SFX", "Close" }.Select(c => Find<Image>(c).enabled));
        Press(KeyCode.S);
        Press(KeyCode.Space);
        Assert.False(Shown("SettingsPanel"));
        Assert.True(Shown("Pause"));
    }

    [Fact]
    public void PauseStopsWalkingTypingAndTweensUntilResumed()
    {
        Find<BackgroundDialogue>("Narration").TriggerDialogueNode(0);
        Find<RedMovement>("Red").StartMovement();
        Press(KeyCode.Escape);
        (Vector3, Vector3, string) paused = (At("Player"), At("Red"), Text("NarrationPanel"));
        Hold(KeyCode.D, 0.5f);
        Assert.Equal(paused, (At("Player"), At("Red"), Text("NarrationPanel")));
        Press(KeyCode.Escape);
        Hold(KeyCode.D, 0.5f);
        Assert.NotEqual(paused.Item1, At("Player"));
        Assert.NotEqual(paused.Item2, At("Red"));
        Assert.NotEqual(paused.Item3, Text("NarrationPanel"));
    }
}
