/*
 * Tests for the drink queue along its spline and for the bar station, built on the ClubTest
 * helpers. Thirsty guests join the queue, AtPlaces checks where they stand, and Bar wires a
 * MakeDrinkUI, its text and a hidden prompt into a DrinkingBarStation through private fields. Each
 * test advances time with Run in 0.1 s frames and feeds input through StandIn keys or the Press
 * helper.
 */
using System.Collections.Generic;
using Interactables;
using TMPro;
using UnityEngine;
using Xunit;
using L = PlayerInputLockMode;
using S = CrowdState;
using A = MemberAttributes.Attribute;
using D = Drink.DrinkEnum;

/// <summary>The drink queue and the bar.</summary>
public class BarTests : ClubTest
{
    private MakeDrinkUI ui;
    private TextMeshProUGUI text;
    private RectTransform prompt;

    /// <summary>
    /// Spawns guests at x = 20 + i, z = 5, with speed 10. Raising NeedForAlcohol by 100 sends each
    /// one into the drink queue, and they join in index order, so guest i is expected to take place
    /// i.
    /// </summary>
    private CrowdMember[] Thirsty(int count)
    {
        var guests = new CrowdMember[count];
        for (int i = 0; i < count; i++)
        {
            guests[i] = Guest(20 + i, 5, 10);
            guests[i].Attributes.AddValueToAttribute(A.NeedForAlcohol, 100);
        }
        return guests;
    }

    /// <summary>
    /// Checks to three decimal places that the i-th argument stands at place i, (20 + i, 0, 0).
    /// Passing a subset, such as guests[1] and guests[2], checks that they moved up to places 0 and
    /// 1.
    /// </summary>
    private static void AtPlaces(params CrowdMember[] guests)
    {
        for (int i = 0; i < guests.Length; i++)
        {
            Assert.Equal(20f + i, guests[i].transform.position.x, 3);
            Assert.Equal(0f, guests[i].transform.position.z, 3);
        }
    }

    /// <summary>
    /// The prompt starts inactive so the tests can see the station turn it on when a player is in
    /// its trigger.
    /// </summary>
    private void Bar()
    {
        Club();
        var bar = Station<DrinkingBarStation>();
        ui = New<MakeDrinkUI>();
        text = ui.gameObject.AddComponent<TextMeshProUGUI>();
        ui.uiTargetPosition = ui.gameObject.AddComponent<UITargetPosition>();
        prompt = new GameObject("prompt").AddComponent<RectTransform>();
        prompt.gameObject.SetActive(false);
        Set(ui, "drinkText", text);
        Set(bar, "makeDrinkUI", ui, "drinkingQueue", queue, "interactionUIButton", prompt);
    }

    [Fact]
    public void DrinkQueue_PlacesGuestsAlongTheSpline_TheDKeyServesTheHead_OthersMoveUp()
    {
        var guests = Thirsty(3);
        // Ten frames, one second, are enough for guests at speed 10 to walk from z = 5 to their
        // places.
        Run(10);
        AtPlaces(guests);
        StandIn.PressKey(KeyCode.D);
        Run(1);
        Assert.Equal((S.Drink, S.DrinkQueue), (State(guests[0]), State(guests[1])));
        Run(5);
        AtPlaces(guests[1], guests[2]);
    }

    [Fact]
    public void DrinkPassed_OnAnEmptyQueue_OnlyLogs()
    {
        Club();
        // DrinkPassed writes to the console, and Log captures that output for the assertion.
        Assert.Contains("NO one in the quque", Log(queue.DrinkPassed));
    }

    [Fact]
    public void LeavingTheQueueAnyWay_FreesThePlace_AndGivesTheDrinksReward()
    {
        var guests = Thirsty(3);
        // Tiredness is pinned before drunkenness is raised, so the +100 sends the middle guest to
        // Puke and pulls it out of the queue. The rise in happiness from 50 to 65 is the reward
        // for leaving the queue.
        SetAttr(guests[1], A.Happiness, 50);
        SetAttr(guests[1], A.Tiredness, 30);
        guests[1].Attributes.AddValueToAttribute(A.Drunkenness, 100);
        Assert.Equal(S.Puke, State(guests[1]));
        Assert.Equal((65, 10), (Attr(guests[1], A.Happiness), Attr(guests[1], A.NeedForAlcohol)));
        Run(10);
        AtPlaces(guests[0], guests[2]);
    }

    [Fact]
    public void Bar_LockedPlayerMakesTheHeadGuestsDrinkInOrder_TheGuestIsServed_MoneyRises()
    {
        Bar();
        var input = Player().GetComponent<PlayerInput>();
        var guests = Thirsty(3);
        // The head guest's order is A, X, Y, and the bar shows it as space-separated text.
        queue.GetNextDrink().drinkList = new List<D> { D.A, D.X, D.Y };
        Run(1);
        Assert.True(prompt.gameObject.activeSelf);
        // B at the station locks movement, hides the prompt and opens the drink UI.
        Press("B");
        Assert.Equal((L.LockedMovement, false, true, "A X Y"), (input.LockMode, prompt.gameObject.activeSelf, ui.gameObject.activeSelf, text.text));
        Press("A");
        Assert.Equal("X Y", text.text);
        // The UI follows the screen point of this offset above the head guest.
        var over = guests[0].transform.position + new Vector3(0, 2.36f, -0.41f);
        Assert.Equal(Camera.main.WorldToScreenPoint(over), ui.transform.position);
        // A wrong button resets the recipe to its full list.
        Press("Y");
        Assert.Equal("A X Y", text.text);
        Press("A");
        Press("X");
        // Money stays at 100 until the last correct button, then rises by 10.
        Assert.Equal(100, AppManager.money);
        Press("Y");
        Assert.Equal((S.Drink, 110), (State(guests[0]), AppManager.money));
        Assert.Equal(string.Join(" ", queue.GetNextDrink().drinkList), text.text);
        Press("B");
        Assert.Equal((L.Unlocked, false, true), (input.LockMode, ui.gameObject.activeSelf, prompt.gameObject.activeSelf));
        // The third guest pukes and leaves the queue, and the closed UI stays hidden.
        guests[2].Attributes.AddValueToAttribute(A.Drunkenness, 100);
        Assert.False(ui.gameObject.activeSelf);
    }

    [Fact]
    public void Bar_ServesOnePlayerAtATime_AndHidesTheDrinkWithoutAGuest()
    {
        Bar();
        var first = Player(0, 0, 1).GetComponent<PlayerInput>();
        var second = Player(0.5f, 0, 2).GetComponent<PlayerInput>();
        StandIn.SetJoystickNames("pad 1", "pad 2");
        Run(1);
        // With an empty queue, B opens no drink UI.
        Press("B", 1);
        Assert.False(ui.gameObject.activeSelf);
        var guest = Thirsty(1)[0];
        queue.GetNextDrink().drinkList = new List<D> { D.A, D.A };
        // Joining the queue raises no OnQueueChanged, so the bartender steps out and back to see it.
        Press("B", 1);
        Press("B", 1);
        Assert.Equal("A A", text.text);
        // While pad 1 holds the bar, pad 2's presses are ignored: its lock mode and the recipe
        // text do not change.
        Press("B", 2);
        Press("A", 2);
        Assert.Equal((L.Unlocked, "A A"), (second.LockMode, text.text));
        Press("A", 1);
        Press("A", 1);
        // Once the only guest is served, the UI hides for lack of a guest, but player 1 stays
        // locked at the bar.
        Assert.Equal((S.Drink, false, L.LockedMovement), (State(guest), ui.gameObject.activeSelf, first.LockMode));
    }
}
