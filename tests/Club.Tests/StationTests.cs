/*
 * Exercises the DJ console and the power station through the player's presses: B at a station
 * locks or unlocks the player, and face buttons or the B key repair beats as they pass the reader.
 * Deck puts a fresh hidden vinyl image and the given DjBox into the console's named fields. The
 * shared vinyl field lets the asserts see whether the console is showing that image.
 */
using System.Collections.Generic;
using Interactables;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using L = PlayerInputLockMode;

/// <summary>The DJ console with its track of beats, and the power station.</summary>
public class StationTests : ClubTest
{
    private RawImage vinyl;

    private void Deck(DjBox dj)
    {
        vinyl = New<RawImage>();
        vinyl.gameObject.SetActive(false);
        Set(Station<DJConsoleStation>(), "vinylImage", vinyl, "djBox", dj);
    }

    [Fact]
    public void DjConsole_LockedPlayerRepairsTheBrokenBeatsInTheReaderBound_ByButtonOrKey()
    {
        var dj = Dj((BeatType.Green, true), (BeatType.Blue, true), (BeatType.Red, false));
        Deck(dj);
        var input = Player().GetComponent<PlayerInput>();
        var beats = Get<List<Beat>>(dj, "beats");
        var audio = Get<AudioSource>(dj, "audioSource");
        Press("B");
        Assert.Equal((L.LockedMovement, true), (input.LockMode, vinyl.gameObject.activeSelf));
        // The held axis shows that LockedMovement stops walking, since the player's x is still 0
        // at the later check.
        StandIn.SetAxis("Keyboard_Horizontal", 1);
        Press("A");
        Assert.True(beats[0].Info.IsActivated);
        Assert.Same(Get<List<DjBox.BeatSprite>>(dj, "beatSprites")[2].Activated, beats[0].GetComponent<SpriteRenderer>().sprite);
        Assert.False(dj.IsTrackRepaired());
        Assert.Null(audio.lastPlayedClip);
        // Waits until the second beat has moved left into the reader bound before the B key
        // repairs it.
        RunUntil(() => beats[1].transform.position.x < 0.2f);
        StandIn.PressKey(KeyCode.B);
        Run(1);
        Assert.True(dj.IsTrackRepaired());
        // No clip had played before the track was repaired; now the first beat's has, and the
        // second beat's follows once the third beat passes -0.85.
        Assert.Same(beats[0].Info.Clip, audio.lastPlayedClip);
        RunUntil(() => beats[2].transform.position.x < -0.85f);
        Assert.Same(beats[1].Info.Clip, audio.lastPlayedClip);
        Assert.Equal(0f, input.transform.position.x);
        StandIn.SetAxis("Keyboard_Horizontal", 0);
        Press("B");
        Assert.Equal((L.Unlocked, false), (input.LockMode, vinyl.gameObject.activeSelf));
    }

    /// <summary>
    /// Green answers to A and Blue to X; the other buttons tried leave the single beat unrepaired.
    /// </summary>
    [Theory]
    [InlineData(BeatType.Green, "A", true)]
    [InlineData(BeatType.Blue, "X", true)]
    [InlineData(BeatType.Green, "X", false)]
    [InlineData(BeatType.Blue, "Y", false)]
    public void DjConsole_EachButtonRepairsItsOwnBeatType(BeatType type, string button, bool repairs)
    {
        var dj = Dj((type, true));
        Deck(dj);
        Player();
        Press("B");
        Press(button);
        Assert.Equal(repairs, dj.IsTrackRepaired());
    }

    [Fact]
    public void Beat_TakesOnlyTheLockedPlayersPress_InsideTheReaderBound_AndCountsOnce()
    {
        var dj = Dj((BeatType.Green, true), (BeatType.Green, true));
        Set(dj, "speed", 0.5f);
        Deck(dj);
        Player();
        var beats = Get<List<Beat>>(dj, "beats");
        Run(1);
        Press("A");
        Assert.False(beats[0].Info.IsActivated);
        Press("B");
        // The second A press must neither repeat on the first beat nor carry over to the second
        // beat.
        Press("A");
        Press("A");
        Assert.True(beats[0].Info.IsActivated);
        Assert.False(beats[1].Info.IsActivated || dj.IsTrackRepaired());
        // Past x -0.5 the second beat has left the bound, so a press no longer activates it.
        RunUntil(() => beats[1].transform.position.x < -0.5f);
        Press("A");
        Assert.False(beats[1].Info.IsActivated);
    }

    [Fact]
    public void PowerStation_InteractingTogglesThePower()
    {
        var power = new GameObject("power");
        power.SetActive(false);
        Set(Station<PowerStation>(), "powerObject", power);
        var input = Player().GetComponent<PlayerInput>();
        Press("B");
        Assert.True(power.activeSelf);
        // Each B press flips the power object, and the player is unlocked after the second press.
        Press("B");
        Assert.False(power.activeSelf);
        Assert.Equal(L.Unlocked, input.LockMode);
    }
}
