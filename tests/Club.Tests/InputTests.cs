using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XboxWindowsInput;
using Xunit;
using C = XboxWindowsInput.ControlsChangeInfo;

/// <summary>Pad connections and the pads' input presets.</summary>
public class InputTests : ClubTest
{
    [Fact]
    public void PadConnections_RaiseEventsOnTheFirstConnectAndTheLastDisconnect()
    {
        var input = Player().GetComponent<PlayerInput>();
        var events = new List<C>();
        XboxPadConnections.OnControlsChange += events.Add;
        // Each call replaces the whole joystick name list and runs one step, so the connection
        // watcher sees the change.
        void Pads(params string[] names)
        {
            StandIn.SetJoystickNames(names);
            Run(1);
        }
        Pads("", "pad");
        Assert.Equal(new[] { C.PadControlsAvailable }, events);
        Assert.Equal((false, true, 1), (XboxPadConnections.IsPadConnected(0), XboxPadConnections.IsPadConnected(1), XboxPadConnections.GetCurrentConnections()));
        Assert.False(input.UseAlternateControls);
        // Going from one pad to two and back raises no event; only the changes between no pads and
        // some pads do.
        Pads("pad", "pad");
        Pads("", "pad");
        Assert.Single(events);
        Pads("", "");
        Assert.Equal(new[] { C.PadControlsAvailable, C.NoConnectedPads }, events);
        Assert.True(input.UseAlternateControls);
        Pads("", "pad");
        Assert.Equal(new[] { C.PadControlsAvailable, C.NoConnectedPads, C.PadControlsAvailable }, events);
        Assert.False(XboxPadConnections.IsPadConnected(-1) || XboxPadConnections.IsPadConnected(2));
        StandIn.SetAxis("XPad1_LeftStickX", 1);
        Assert.Equal(1f, New<PlayerInput>().GetMovementVector().x);
    }

    [Theory]
    [InlineData(XboxPad.AllJoysticks, "XPad_")]
    [InlineData(XboxPad.Player1Pad, "XPad1_")]
    [InlineData(XboxPad.Player2Pad, "XPad2_")]
    [InlineData(XboxPad.Player3Pad, "XPad3_")]
    [InlineData(XboxPad.Player4Pad, "XPad4_")]
    [InlineData(XboxPad.Custom, "XPad_")]
    public void PadPresets_NameTheirInputManagerAxesAndButtons(XboxPad pad, string p)
    {
        var set = new XboxPadInputSet(pad);
        var names = ("LeftStickX LeftStickY LeftStickButton RightStickX RightStickY RightStickButton LeftTrigger RightTrigger " +
            "LeftBumper RightBumper AButton BButton XButton YButton StartButton BackButton DPadXAxis DPadYAxis").Split(' ').Select(n => p + n).ToArray();
        // The custom preset swaps the two left-stick axes and the four face buttons for keyboard
        // inputs and keeps the other names.
        if (pad == XboxPad.Custom)
            (names[0], names[1], names[10], names[11], names[12], names[13]) =
                ("Keyboard_Horizontal", "Keyboard_Vertical", "Keyboard_AAction", "Keyboard_BAction", "Keyboard_XAction", "Keyboard_YAction");
        Assert.Equal(names, typeof(XboxPadInputSet).GetProperties().Select(property => (string)property.GetValue(set)));
        XboxInput.SetupInputPresets();
        StandIn.PressButton(set.ButtonA);
        Run(1);
        // The preset's enum value is cast to the pad index that GetAButtonDown takes.
        Assert.True(XboxInput.GetAButtonDown((int)pad));
    }
}
