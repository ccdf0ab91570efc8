/*
 * Drives a two-player match into play, then checks pausing: Pause pushes the pause menu and
 * disables the first player's timer and meter, and a second Pause or a Back pops it and turns them
 * back on. A separate test checks that a focus-gain message alone leaves the game unpaused.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTests
{
    [Fact]
    public void PauseFreezesTheMatchAndPauseOrBackResumesIt()
    {
        StartProgramTests.Boot();
        StartProgramTests.Run("wait 70", "press Submit", "wait 5", "press Submit", "wait 5",
            "tap p1Horizontal -1", "tap p2Horizontal 1", "wait 20", "press Submit", "seconds 12");
        MenuStackSystem stack = StackMenuGlobalRegistry.GetMenuStack("Game");
        PlayerTimer[] timers = Object.FindObjectsOfType<PlayerTimer>();
        PlayerTimer stopped = timers[1];
        // Turned off before pausing, so the resume can be seen to restore only what the pause
        // itself turned off.
        stopped.enabled = false;

        StartProgramTests.Run("press Pause", "wait 5");
        Assert.Equal("Menu Pause", stack.Peek().MenuName);
        Assert.False(timers[0].enabled);
        Assert.False(PlayerManager.Instance.GetPlayerData(0).Meter.enabled);

        StartProgramTests.Run("press Pause", "wait 5");
        Assert.Null(stack.Peek());
        Assert.True(timers[0].enabled);
        Assert.False(stopped.enabled);

        // Back from the pause menu resumes just as Pause does; the last Pause shows pausing still
        // works afterwards.
        StartProgramTests.Run("press Pause", "wait 5", "press Back", "wait 5");
        Assert.Null(stack.Peek());
        Assert.True(timers[0].enabled);
        StartProgramTests.Run("press Pause", "wait 5");
        Assert.Equal("Menu Pause", stack.Peek().MenuName);
    }

    [Fact]
    public void FocusGainLeavesTheGameUnpaused()
    {
        StartProgramTests.Boot();
        StartProgramTests.Run("wait 70", "press Submit", "wait 5");
        GameObject.Find("Pausable State").SendMessage("OnApplicationFocus", true);
        Assert.False(GameMenuPausing.Instance.IsPaused());
    }
}
