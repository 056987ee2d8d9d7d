using System.Collections.Generic;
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
        void Pads(params string[] names)
        {
            StandIn.SetJoystickNames(names);
            Run(1);
        }
        Pads("", "pad");
        Assert.Equal(new[] { C.PadControlsAvailable }, events);
        Assert.Equal((false, true, 1), (XboxPadConnections.IsPadConnected(0), XboxPadConnections.IsPadConnected(1), XboxPadConnections.GetCurrentConnections()));
        Assert.False(input.UseAlternateControls);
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
        bool keys = pad == XboxPad.Custom;
        string Key(string name, string button) => keys ? "Keyboard_" + name : p + button;
        Assert.Equal(
            new[] { Key("Horizontal", "LeftStickX"), Key("Vertical", "LeftStickY"), p + "LeftStickButton", p + "RightStickX", p + "RightStickY",
                p + "RightStickButton", p + "LeftTrigger", p + "RightTrigger", p + "LeftBumper", p + "RightBumper",
                Key("AAction", "AButton"), Key("BAction", "BButton"), Key("XAction", "XButton"), Key("YAction", "YButton"),
                p + "StartButton", p + "BackButton", p + "DPadXAxis", p + "DPadYAxis" },
            new[] { set.LSXAxis, set.LSYAxis, set.LSButton, set.RSXAxis, set.RSYAxis, set.RSButton, set.LeftTriggerAxis,
                set.RightTriggerAxis, set.LeftBumperButton, set.RightBumperButton, set.ButtonA, set.ButtonB, set.ButtonX,
                set.ButtonY, set.ButtonStart, set.ButtonBack, set.DPadXAxis, set.DPadYAxis });
        XboxInput.SetupInputPresets();
        StandIn.PressButton(set.ButtonA);
        Run(1);
        Assert.True(XboxInput.GetAButtonDown((int)pad));
    }
}
