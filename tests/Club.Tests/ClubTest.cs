using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BezierSolution;
using Interactables;
using UnityEngine;
using UnityEngine.AI;
using XboxWindowsInput;
using Xunit;
using A = MemberAttributes.Attribute;

/// <summary>
/// Base of every test: a fresh stand-in world with a camera, the game's statics at their start
/// values, and the objects several scenes share, built as a scene holds them.
/// </summary>
public abstract class ClubTest
{
    protected SceneReferences refs;
    protected DrinkQueue queue;
    private CrowdMember guestPrefab;

    protected ClubTest()
    {
        StandIn.Reset();
        UnityEngine.Random.InitState(1);
        AppManager.pukes = 0;
        AppManager.money = 100;
        AppManager.happinessToShow = 0;
        AppManager.timeToEnd = 240;
        CFX_Demo_RotateCamera.rotating = true;
        var pads = typeof(XboxPadConnections).GetField("controllerConnections", BindingFlags.NonPublic | BindingFlags.Static);
        ((IList)pads.GetValue(null)).Clear();
        XboxPadConnections.OnControlsChange = null;
        new GameObject("camera").AddComponent<Camera>();
    }

    private static FieldInfo Field(System.Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

    /// <summary>Sets fields as the inspector does: Set(target, "name", value, "other", value2).</summary>
    protected static void Set(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2) Field(target.GetType(), (string)pairs[i]).SetValue(target, pairs[i + 1]);
    }

    protected static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

    protected static void Run(int frames, float dt = 0.1f)
    {
        for (int i = 0; i < frames; i++) StandIn.Frame(dt);
    }

    protected static void RunUntil(System.Func<bool> done, float dt = 0.1f)
    {
        for (int i = 0; i < 400 && !done(); i++) StandIn.Frame(dt);
        Assert.True(done());
    }

    /// <summary>One frame with a face button down: the keyboard preset's, or pad N's.</summary>
    protected static void Press(string button, int pad = 0)
    {
        StandIn.PressButton(pad == 0 ? $"Keyboard_{button}Action" : $"XPad{pad}_{button}Button");
        Run(1);
    }

    protected static string Log(System.Action act)
    {
        var (was, log) = (System.Console.Out, new StringWriter());
        System.Console.SetOut(log);
        try { act(); }
        finally { System.Console.SetOut(was); }
        return log.ToString();
    }

    protected static Transform Spot(float x = 0, float z = 0, Transform parent = null)
    {
        var spot = new GameObject().transform;
        spot.SetParent(parent, false);
        spot.localPosition = new Vector3(x, 0, z);
        return spot;
    }

    protected static T New<T>(float x = 0, float z = 0, Transform parent = null) where T : Component =>
        Spot(x, z, parent).gameObject.AddComponent<T>();

    /// <summary>An interactable area: the station and its trigger.</summary>
    protected static T Station<T>(float x = 0, float z = 0) where T : Component
    {
        var station = New<T>(x, z);
        station.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return station;
    }

    protected static int Anim(Component controller) =>
        Get<Animator>(controller, "animator").GetInteger(Animator.StringToHash("animationIndex"));

    /// <summary>The club's areas, and the drink queue whose place i is at (20 + i, 0, 0).</summary>
    protected void Club()
    {
        refs = New<SceneReferences>();
        (refs.danceFloorCollider, refs.bar, refs.chill, refs.outOfClub) = (New<BoxCollider>(0, 5), New<BoxCollider>(10), New<BoxCollider>(-10), New<BoxCollider>(0, -10));
        queue = New<DrinkQueue>();
        var spline = New<BezierSpline>(20);
        spline.points.AddRange(new[] { Vector3.zero, new Vector3(40, 0, 0) });
        Set(queue, "bezierSpline", spline);
    }

    /// <summary>A guest prefab: AI, animation, puking, and the parts the player grabs.</summary>
    protected static CrowdMember GuestPrefab(string name = "guest")
    {
        var root = StandIn.Prefab(name);
        var member = root.AddComponent<CrowdMember>();
        var anim = New<CrowdAnimationController>(parent: root.transform);
        Set(anim, "animator", anim.gameObject.AddComponent<Animator>());
        var vomit = StandIn.Prefab("vomit");
        vomit.AddComponent<RemoveablePuke>();
        vomit.AddComponent<BoxCollider>();
        Set(member, "puking", root.AddComponent<ParticleSystem>(), "animationController", anim, "vomitPrefab", vomit);
        member.GetComponent<ParticleSystem>().playOnAwake = false;
        var billboard = New<BIllboard>(parent: root.transform);
        Set(billboard, "mark", Spot(parent: billboard.transform).gameObject);
        Set(root.AddComponent<ClubGuest>(), "guestTransform", root.transform, "guestAgent", member, "guestRB", root.AddComponent<Rigidbody>(),
            "guestCollider", root.AddComponent<BoxCollider>(), "guestBillboard", billboard, "sleepingTime", 1f);
        return member;
    }

    /// <summary>A guest in the club, initialized as CrowdManager does; speed 0 keeps it in place.</summary>
    protected CrowdMember Guest(float x = 0, float z = 0, float speed = 0, Transform parent = null)
    {
        if (refs == null) Club();
        guestPrefab ??= GuestPrefab();
        var guest = Object.Instantiate(guestPrefab, parent);
        guest.transform.position = new Vector3(x, 0, z);
        guest.GetComponent<NavMeshAgent>().speed = speed;
        guest.Initialize(refs, queue);
        return guest;
    }

    protected static CrowdState State(CrowdMember guest) =>
        Get<CrowdMemberStateMachine>(guest, "crowdStateMachine").CurrentState.GetStateType();

    protected static int Attr(CrowdMember guest, A attribute) => guest.Attributes.GetAttriubte(attribute);

    /// <summary>Brings an attribute to a value inside its range, which raises no event.</summary>
    protected static void SetAttr(CrowdMember guest, A attribute, int value) =>
        guest.Attributes.AddValueToAttribute(attribute, value - Attr(guest, attribute));

    /// <summary>
    /// A player: input, animation with one flipped sprite, the grab trigger (reach 2, view 60
    /// degrees), hands half a unit ahead, and a mop (reach 1, 0.5 s, pukes go in 0.5 to 1.5 s).
    /// </summary>
    protected static PlayerInteractor Player(float x = 0, float z = 0, int pad = 1)
    {
        var input = New<PlayerInput>(x, z);
        var go = input.gameObject;
        Set(input, "padId", pad, "movementSpeed", 2f);
        var anim = go.AddComponent<XDAnimationController>();
        Set(anim, "animator", go.AddComponent<Animator>());
        Get<List<SpriteRenderer>>(anim, "flips").Add(go.AddComponent<SpriteRenderer>());
        var trigger = go.AddComponent<SphereCollider>();
        var mop = New<PlayerMopper>(parent: go.transform);
        trigger.isTrigger = mop.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        Set(mop, "moppingRadius", 1f, "moppingTime", 0.5f, "minPukeRemovalTime", 0.5f, "maxPukeRemovalTime", 1.5f);
        var player = go.AddComponent<PlayerInteractor>();
        Set(player, "animationController", anim, "playerInput", input, "playerMopper", mop, "playerTransform", go.transform,
            "guestHolderTransform", Spot(0, 0.5f, go.transform), "interactablesTrigger", trigger, "maxDistanceFromPlayer", 2f,
            "maxAngleFromPlayerRotation", 60f, "grabableThrowingForce", 1f, "lokietaWaitTime", 0.5f);
        Set(go.AddComponent<PlayerAreaInteractor>(), "interactor", player);
        return player;
    }

    /// <summary>
    /// A DJ box whose track starts at x = 0 and scrolls left a unit a second past the reader bound
    /// (beats within 0.4 of x = 0) and the reader (x = -0.6). Keys: Red R, Blue B, Green G.
    /// </summary>
    protected static DjBox Dj(params (BeatType type, bool shouldBeCompleted)[] track)
    {
        var dj = New<DjBox>();
        var beat = StandIn.Prefab("beat");
        beat.SetActive(false);
        beat.AddComponent<SpriteRenderer>();
        Set(dj, "beatPrefab", beat.AddComponent<Beat>(), "trackHolder", Spot(), "audioSource", dj.gameObject.AddComponent<AudioSource>());
        GameObject Trigger2D(GameObject at, float x, float width, float height)
        {
            var box = at.AddComponent<BoxCollider2D>();
            (box.isTrigger, box.size, at.transform.position) = (true, new Vector2(width, height), new Vector3(x, 0, 0));
            return at;
        }
        Trigger2D(beat, 0, 0.2f, 0.2f);
        dj.Reader = Trigger2D(new GameObject(), -0.6f, 0.2f, 1);
        dj.ReaderBound = Trigger2D(new GameObject(), 0, 0.6f, 1);
        foreach (var type in new[] { BeatType.Red, BeatType.Blue, BeatType.Green })
        {
            Get<List<DjBox.BeatSprite>>(dj, "beatSprites").Add(new DjBox.BeatSprite { Type = type, Normal = new Sprite(), Activated = new Sprite() });
            Get<List<DjBox.KeyBinding>>(dj, "keyBindings").Add(new DjBox.KeyBinding { Type = type, Code = new[] { KeyCode.R, KeyCode.B, KeyCode.G }[(int)type] });
        }
        foreach (var (type, should) in track)
            Get<List<DjBox.TrackBeat>>(dj, "track").Add(new DjBox.TrackBeat { Type = type, Info = new BeatInfo { Clip = new AudioClip(), ShouldBeCompleted = should } });
        return dj;
    }
}

/// <summary>Records the colliders that enter its trigger.</summary>
public class Probe : MonoBehaviour
{
    public List<Collider> seen = new List<Collider>();

    private void OnTriggerEnter(Collider other) => seen.Add(other);
}
