using System.Linq;
using Interactables;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using L = PlayerInputLockMode;
using S = CrowdState;

/// <summary>The player: moving, facing and animating, guests by hand, and mopping.</summary>
public class PlayerTests : ClubTest
{
    /// <summary>
    /// Expected values of Anim(anim) for each animation state the tests compare against.
    /// </summary>
    private const int Idle = 0, Walking = 1, Escorting = 2, Mopping = 3, Throwing = 4;

    /// <summary>
    /// The child transform a grabbed guest is parented to, read from a private field.
    /// </summary>
    private static Transform Hands(PlayerInteractor player) => Get<Transform>(player, "guestHolderTransform");

    /// <summary>
    /// Whether the first billboard under the guest shows its mark object, which tells if the guest
    /// is held.
    /// </summary>
    private static bool Marked(CrowdMember guest) => Get<GameObject>(guest.GetComponentsInChildren<BIllboard>()[0], "mark").activeSelf;

    private static RemoveablePuke Puke(float x, float z = 0)
    {
        // A BoxCollider is added on top of what New builds, and x sets whether the puke sits
        // within mopping reach.
        var puke = New<RemoveablePuke>(x, z);
        puke.gameObject.AddComponent<BoxCollider>();
        return puke;
    }

    [Fact]
    public void Player_WalksByTheKeyboardWhileNoPadIsConnected_ThenByThePad()
    {
        var player = Player();
        var input = player.GetComponent<PlayerInput>();
        var anim = player.GetComponent<XDAnimationController>();
        Assert.True(input.UseAlternateControls);
        StandIn.SetAxis("Keyboard_Horizontal", 1);
        Run(10);
        // Ten steps with the axis at 1 move the player 2 units along x and turn it to face +x.
        Assert.Equal(2f, player.transform.position.x, 3);
        Assert.Equal(1f, player.transform.forward.x, 3);
        Assert.Equal(Walking, Anim(anim));
        StandIn.SetJoystickNames("pad");
        Run(5);
        // Once a pad is connected, the keyboard axis that is still held no longer moves the
        // player, and the animation drops to Idle.
        Assert.Equal(2f, player.transform.position.x, 3);
        Assert.Equal((false, Idle), (input.UseAlternateControls, Anim(anim)));
        StandIn.SetAxis("XPad1_LeftStickY", 1);
        Run(5);
        Assert.Equal(1f, player.transform.position.z, 3);
    }

    [Fact]
    public void Player_FacesByMovementThenByPadAim_AndKeepsItsSideWhenStopping()
    {
        var sprite = Player().GetComponent<SpriteRenderer>();
        void Side(string axis, float value, bool left)
        {
            StandIn.SetAxis(axis, value);
            Run(1);
            Assert.Equal(left, sprite.flipX);
        }
        // In this test a rightward keyboard move sets flipX, and letting go keeps the last side.
        Side("Keyboard_Horizontal", 1, true);
        Side("Keyboard_Horizontal", -1, false);
        Side("Keyboard_Horizontal", 0, false);
        // With no pad connected, the unnumbered right-stick axis does not change facing; only the
        // numbered pad axis does after connecting.
        Side("XPad_RightStickX", 1, false);
        StandIn.SetJoystickNames("pad");
        Side("XPad1_RightStickX", 1, true);
    }

    [Fact]
    public void Player_StaysPutWhileLocked_UntilTheLockRunsOut()
    {
        var player = Player();
        var input = player.GetComponent<PlayerInput>();
        StandIn.SetAxis("Keyboard_Horizontal", 1);
        input.SetInputLockMode(L.LockedMovement, 0.5f);
        // The second call replaces the half-second movement lock with a one-second full lock,
        // which also swallows the B press.
        input.SetInputLockMode(L.LockedAll, 1);
        StandIn.PressButton("Keyboard_BAction");
        Run(1);
        Assert.False(input.Get_B_Button());
        Run(7);
        // Eight steps are still inside the full lock, so the held axis has not moved the player;
        // twelve steps are past it.
        Assert.Equal((L.LockedAll, 0f), (input.LockMode, player.transform.position.x));
        Run(4);
        Assert.Equal(L.Unlocked, input.LockMode);
        Assert.True(player.transform.position.x > 0);
    }

    [Fact]
    public void GuestsByHand_ClosestInViewIsGrabbed_Carried_LetGo_Thrown_AndWakesUp()
    {
        var player = Player();
        var anim = player.GetComponent<XDAnimationController>();
        // Of the three guests, one is behind the player and one is farther ahead, so only near
        // should be highlighted.
        var behind = Guest(0, -1);
        var far = Guest(0.5f, 1.8f);
        var near = Guest(0, 1.2f);
        Run(2);
        Assert.Same(near.GetComponent<ClubGuest>(), Get<IGrabableObject>(player, "highlightedGrabable"));
        Press("B");
        Assert.Same(Hands(player), near.transform.parent);
        // Grabbing parents the guest to the hands, disables its NavMeshAgent and shows its mark,
        // while the other guests keep walking to the floor.
        Assert.Equal((S.BeingPushed, false, true), (State(near), near.GetComponent<NavMeshAgent>().enabled, Marked(near)));
        Assert.Equal((S.GoToDanaceFloor, S.GoToDanaceFloor), (State(behind), State(far)));
        StandIn.SetAxis("Keyboard_Horizontal", 1);
        Run(5);
        StandIn.SetAxis("Keyboard_Horizontal", 0);
        Assert.Equal(Hands(player).position, near.transform.position);
        Assert.Equal(Escorting, Anim(anim));
        Press("B");
        Assert.Null(near.transform.parent);
        // Letting go reverses every part of the grab.
        Assert.Equal((S.GoToDanaceFloor, true, false), (State(near), near.GetComponent<NavMeshAgent>().enabled, Marked(near)));
        Run(1);
        Press("B");
        Assert.Same(Hands(player), near.transform.parent);
        Press("X");
        Assert.Equal(Throwing, Anim(anim));
        var body = near.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        // The throw hands the guest to physics, moving at exactly the player's forward vector.
        Assert.Equal(player.transform.forward, body.velocity);
        // The guest is tipped on its side so the test can check that it is set upright once it
        // recovers.
        near.transform.up = new Vector3(1, 0, 0);
        Run(8);
        Assert.Equal((S.BeingPushed, Idle), (State(near), Anim(anim)));
        Run(2);
        // Ten steps after the throw, the guest is kinematic again, its agent is back on and it
        // stands upright.
        Assert.Equal(S.GoToDanaceFloor, State(near));
        Assert.True(body.isKinematic && near.GetComponent<NavMeshAgent>().enabled);
        Assert.Equal(1f, near.transform.up.y, 3);
    }

    [Fact]
    public void GuestsByHand_AGuestWhoWalksOutOfReachIsNoLongerLitNorGrabbed()
    {
        var player = Player();
        var guest = Guest(0, 1.2f);
        Run(2);
        guest.transform.position = new Vector3(0, 0, 5);
        Run(1);
        Assert.Null(Get<IGrabableObject>(player, "highlightedGrabable"));
        Press("B");
        Assert.Null(guest.transform.parent);
    }

    [Fact]
    public void GuestsByHand_NobodyTakesAHeldGuest_AnotherPlayerTakesAThrownOne()
    {
        var first = Player(0, 0, 1);
        var second = Player(0, 3, 2);
        // The second player faces the first, and the guest stands between them, within reach of
        // both.
        second.transform.forward = new Vector3(0, 0, -1);
        var guest = Guest(0, 1.5f);
        StandIn.SetJoystickNames("pad 1", "pad 2");
        Run(2);
        Press("B", 1);
        // Player 2's grab fails while player 1 holds the guest.
        Press("B", 2);
        Assert.Same(Hands(first), guest.transform.parent);
        Press("X", 1);
        Run(1);
        Press("B", 2);
        Assert.Same(Hands(second), guest.transform.parent);
        Run(15);
        // Fifteen steps later the guest is still held and still BeingPushed, so a thrown guest's
        // recovery does not end a later grab.
        Assert.Same(Hands(second), guest.transform.parent);
        Assert.Equal(S.BeingPushed, State(guest));
    }

    [Fact]
    public void Mopping_LocksThePlayer_AndRemovesEachPukeInReachOnce_AfterItsOwnTime()
    {
        var player = Player();
        var input = player.GetComponent<PlayerInput>();
        var near = new[] { Puke(0.8f), Puke(-0.8f) };
        var far = Puke(4);
        // The counter starts at three pukes; only the two near ones should be deducted.
        AppManager.pukes = 3;
        Run(2);
        Press("Y");
        Assert.Equal((L.LockedAll, Mopping), (input.LockMode, Anim(player.GetComponent<XDAnimationController>())));
        Assert.All(near, p => Assert.True(p.IsBeingRemoved()));
        Assert.False(far.IsBeingRemoved());
        Run(4);
        Assert.Equal(L.LockedAll, input.LockMode);
        // After four steps the lock still holds and both pukes still exist; each one goes only
        // after its own removal time.
        Assert.True(near.All(p => p != null));
        Run(2);
        Assert.Equal(L.Unlocked, input.LockMode);
        // Pressing Y again over pukes that are already being removed logs no error.
        Assert.DoesNotContain("Error", Log(() => Press("Y")));
        Run(10);
        // The count drops from 3 to 1 because each near puke is counted once.
        Assert.True(near.All(p => p == null) && far != null && AppManager.pukes == 1);
        far.RemoveObject(5);
        // A second RemoveObject on the same puke logs a message instead of running the removal
        // again.
        Assert.Contains("already called", Log(() => far.RemoveObject(5)));
    }

    [Fact]
    public void Mopping_NeedsEmptyHands_AndNoStationHoldingThePlayer()
    {
        var deck = Station<DJConsoleStation>();
        Set(deck, "vinylImage", New<UnityEngine.UI.RawImage>(), "djBox", Dj());
        var input = Player().GetComponent<PlayerInput>();
        var puke = Puke(-0.8f);
        Guest(0, 1.2f);
        Run(2);
        Press("B");
        Press("Y");
        // The first B leaves the player under LockedMovement, and Y does not start mopping.
        Assert.Equal(L.LockedMovement, input.LockMode);
        Press("B");
        deck.gameObject.SetActive(false);
        Run(1);
        Press("B");
        Press("Y");
        // Even with the deck switched off, Y leaves the puke alone until the following B; only
        // then does it remove it.
        Assert.False(puke.IsBeingRemoved());
        Press("B");
        Press("Y");
        Assert.True(puke.IsBeingRemoved());
    }
}
