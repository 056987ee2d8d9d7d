/*
 * Tests the crowd spawner, a guest's path through its states, the attribute thresholds that choose
 * the next state, the attribute changes made in each state, guest removal, and the example state
 * machine. Guests come from the ClubTest Guest helper and are initialized with the shared scene
 * references and queue. Their current state is read through the private state machine with State.
 * Time passes in 0.1 s frames, unless a test passes another step to Run or RunUntil.
 */
using System.Collections.Generic;
using System.Linq;
using Interactables;
using UnityEngine;
using Xunit;
using A = MemberAttributes.Attribute;
using S = CrowdState;

/// <summary>The crowd spawn, a guest's night through its states, and the state machines.</summary>
public class CrowdTests : ClubTest
{
    [Fact]
    public void CrowdSpawn_MakesSpawnCountGuestsUnderTheHolder_0_3sApart_EachInitialized()
    {
        Club();
        var crowd = new GameObject("crowd").transform;
        var manager = New<CrowdManager>();
        Set(manager, "sceneReferences", refs, "crowdHolder", crowd, "drinkQueue", queue, "spawnCount", 3);
        Get<List<CrowdMember>>(manager, "crowdMemberPrefabs").AddRange(new[] { GuestPrefab("a"), GuestPrefab("b") });
        int Count() => crowd.GetComponentsInChildren<CrowdMember>().Length;
        // Each pair is the number of frames to run, then the expected total. Guests appear on
        // frames 4, 7 and 10, so 0.3 s apart, and a fourth never appears.
        foreach (var (frames, count) in new[] { (3, 0), (1, 1), (2, 1), (1, 2), (2, 2), (1, 3), (10, 3) })
        {
            Run(frames);
            Assert.Equal(count, Count());
        }
        var guests = crowd.GetComponentsInChildren<CrowdMember>();
        Assert.All(guests, g => Assert.Matches(@"^[ab]\(Clone\)$", g.name));
        // Distinct attribute sets and state machines show that each guest was initialized with its
        // own.
        Assert.Equal(3, guests.Select(g => g.Attributes).Distinct().Count());
        Assert.Equal(3, guests.Select(g => Get<object>(g, "crowdStateMachine")).Distinct().Count());
    }

    [Fact]
    public void GuestNight_DancesGetsThirstyQueuesDrinksAndDancesAgain()
    {
        var g = Guest(speed: 10);
        Assert.Equal(S.GoToDanaceFloor, State(g));
        RunUntil(() => State(g) == S.Danace);
        g.Attributes.AddValueToAttribute(A.NeedForAlcohol, 100);
        Assert.Equal(S.DrinkQueue, State(g));
        StandIn.PressKey(KeyCode.D);
        Run(1);
        Assert.Equal(S.Drink, State(g));
        // After one second in the Drink state the guest is still drinking. By 1.2 s it has left
        // for the dance floor.
        Run(9);
        Assert.Equal(S.Drink, State(g));
        Run(2);
        Assert.Equal(S.GoToDanaceFloor, State(g));
        RunUntil(() => State(g) == S.Danace);
    }

    [Theory]
    [InlineData(A.Drunkenness, 100, S.Puke)]
    [InlineData(A.NeedForAlcohol, 100, S.DrinkQueue)]
    [InlineData(A.Tiredness, 100, S.GoToChillArea)]
    [InlineData(A.Tiredness, -100, S.GoToDanaceFloor)]
    [InlineData(A.Happiness, -100, S.Leave)]
    [InlineData(A.Happiness, 100, S.Danace)]
    public void Thresholds_PickTheGuestsNextState(A attribute, int change, CrowdState next)
    {
        var g = Guest(speed: 10);
        RunUntil(() => State(g) == S.Danace);
        // Tiredness is pinned at 30 so that only the changed attribute crosses a threshold. A rise
        // in happiness keeps the guest dancing, and a drop in tiredness sends it back to the dance
        // floor.
        SetAttr(g, A.Tiredness, 30);
        g.Attributes.AddValueToAttribute(attribute, change);
        Assert.Equal(next, State(g));
    }

    [Fact]
    public void Puke_LeavesAPukeOnTheFloorUnderTheGuest_CountsIt_AndGoesBackToTheFloor()
    {
        var g = Guest();
        g.transform.position = new Vector3(2, 1, 3);
        // The probe's trigger sits at (2, 0, 3), on the floor under the guest, which stands at y =
        // 1.
        var probe = New<Probe>(2, 3);
        probe.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        SetAttr(g, A.Tiredness, 30);
        SetAttr(g, A.Happiness, 50);
        g.Attributes.AddValueToAttribute(A.Drunkenness, 100);
        Assert.Equal(S.Puke, State(g));
        Assert.Equal((75, 50), (Attr(g, A.Drunkenness), Attr(g, A.Tiredness)));
        Assert.True(g.GetComponent<ParticleSystem>().IsAlive());
        // After 1.9 s the guest is still puking and no puke has been counted. It finishes after 2
        // s.
        Run(19);
        Assert.Equal((S.Puke, 0), (State(g), AppManager.pukes));
        RunUntil(() => State(g) != S.Puke);
        Assert.True(Time.time > 2);
        Assert.Equal((S.GoToDanaceFloor, 1), (State(g), AppManager.pukes));
        Assert.Equal((73, 48, 55), (Attr(g, A.Drunkenness), Attr(g, A.Happiness), Attr(g, A.Tiredness)));
        Assert.False(g.GetComponent<ParticleSystem>().IsAlive());
        // The spawned vomit's collider enters the probe one frame later, at floor height under the
        // guest.
        Run(1);
        var puke = Assert.Single(probe.seen, c => c.GetComponent<RemoveablePuke>() != null);
        Assert.Equal(new Vector3(2, 0, 3), puke.transform.position);
    }

    [Fact]
    public void QueueAndDrink_ChangeTheAttributesAsTheirCodeSays()
    {
        var g = Guest();
        SetAttr(g, A.Happiness, 50);
        SetAttr(g, A.Aggression, 20);
        SetAttr(g, A.Drunkenness, 40);
        g.Attributes.AddValueToAttribute(A.NeedForAlcohol, 100);
        // Each queue tick raises aggression by 1 and lowers happiness by 1, from 50 to 49.
        RunUntil(() => Attr(g, A.Aggression) == 21);
        Assert.Equal(49, Attr(g, A.Happiness));
        StandIn.PressKey(KeyCode.D);
        Run(1);
        // Leaving the queue: happiness +15, thirst -40; the drink's first steps: drunkenness +6, thirst -1.
        Assert.Equal((64, 9, 46), (Attr(g, A.Happiness), Attr(g, A.NeedForAlcohol), Attr(g, A.Drunkenness)));
    }

    [Fact]
    public void DanceAndChill_BumpTheAttributesEveryOneToThreeSeconds()
    {
        var g = Guest(speed: 10);
        RunUntil(() => State(g) == S.Danace);
        float start = Time.time;
        SetAttr(g, A.Happiness, 50);
        SetAttr(g, A.Drunkenness, 50);
        SetAttr(g, A.NeedForAlcohol, 10);
        SetAttr(g, A.Tiredness, 30);
        RunUntil(() => Attr(g, A.Happiness) != 50, 0.5f);
        // A dance tick comes 1.5 to 3.5 s in and changes happiness by +2, drunkenness by -1,
        // thirst by +3 and tiredness by +3.
        Assert.InRange(Time.time - start, 1.5f, 3.5f);
        Assert.Equal((52, 49, 13, 33), (Attr(g, A.Happiness), Attr(g, A.Drunkenness), Attr(g, A.NeedForAlcohol), Attr(g, A.Tiredness)));
        g.Attributes.AddValueToAttribute(A.Tiredness, 100);
        RunUntil(() => State(g) == S.Chill);
        start = Time.time;
        // Tiredness is 80 when chilling starts. Each chill tick lowers it by 6, to 74.
        RunUntil(() => Attr(g, A.Tiredness) != 80, 0.5f);
        Assert.InRange(Time.time - start, 1.5f, 3.5f);
        Assert.Equal(74, Attr(g, A.Tiredness));
    }

    [Fact]
    public void DestroyGuest_RemovesTheAIAtOnce_AndTheGuestAfter2Seconds()
    {
        var g = Guest();
        var guest = g.GetComponent<ClubGuest>();
        guest.DestroyGuest();
        // After 0.5 s the CrowdMember component is gone but the guest object remains. It is
        // destroyed between 1.5 s and 2 s. Unity's == null is true for destroyed objects.
        Run(1, 0.5f);
        Assert.True(g == null && guest != null);
        Run(2, 0.5f);
        Assert.True(guest != null);
        Run(1, 0.5f);
        Assert.True(guest == null);
    }

    [Fact]
    public void StateMachineExample_StartsItsExampleState()
    {
        var example = New<StateMachineExample>();
        // The first frame logs the state's enter line and then its update line, and the manager's
        // current state is an ExampleState.
        var log = Log(() => Run(1));
        Assert.Contains("Enter" + System.Environment.NewLine + "Doing Some shit", log);
        Assert.IsType<ExampleState>(Get<ExampleStateManager>(example, "appStateManager").CurrentState);
    }
}
