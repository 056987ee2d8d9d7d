// Stand-in for Unity's built-in components (UnityEngine, UnityEngine.AI, UnityEngine.UI, TMPro),
// written for this project: only the members the game's scripts call, each doing its plain work.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What the frame loop needs of a 3D or 2D collider to find overlaps.</summary>
    internal interface ITrigger
    {
        bool Enabled { get; }
        bool IsTrigger { get; }
        bool Is2D { get; }
        Bounds Bounds { get; }
    }

    public abstract class Collider : Component, ITrigger
    {
        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        bool ITrigger.Enabled => enabled;
        bool ITrigger.IsTrigger => isTrigger;
        bool ITrigger.Is2D => false;
        Bounds ITrigger.Bounds => bounds;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds => new Bounds(transform.position + center, Vector3.one * (radius * 2));
    }

    public abstract class Collider2D : Behaviour, ITrigger
    {
        public bool isTrigger;

        internal abstract Bounds Bounds { get; }

        bool ITrigger.Enabled => enabled;
        bool ITrigger.IsTrigger => isTrigger;
        bool ITrigger.Is2D => true;
        Bounds ITrigger.Bounds => Bounds;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        /// <summary>Only x and y count in 2D.</summary>
        internal override Bounds Bounds => new Bounds(transform.position + offset, new Vector3(size.x, size.y, 1e6f));
    }

    /// <summary>A non-kinematic body moves by its velocity, slowed by drag; there is no gravity solver.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        [SerializeField] private bool m_IsKinematic;

        public bool isKinematic
        {
            get => m_IsKinematic;
            set
            {
                m_IsKinematic = value;
                if (value) velocity = Vector3.zero;
            }
        }

        /// <summary>As ForceMode.Impulse, the one mode the game uses.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;

        internal void Step(float dt)
        {
            if (isKinematic) return;
            transform.position += velocity * dt;
            velocity *= MathF.Max(0, 1 - drag * dt);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in StandIn.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        /// <summary>A fixed projection around the camera: 100 pixels a unit from the centre of a 1920x1080 screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(960 + d.x * 100, 540 + d.y * 100, d.z);
        }
    }

    /// <summary>Keeps the parameters set; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
        private readonly HashSet<int> triggers = new HashSet<int>();

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetInteger(int id, int value) => integers[id] = value;

        public int GetInteger(int id) => integers.TryGetValue(id, out var v) ? v : 0;

        public void SetTrigger(int id) => triggers.Add(id);
    }

    /// <summary>Alive while playing, until its duration unless it loops; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 5;
        public bool loop;
        public bool playOnAwake = true;
        private bool playing;
        private float startTime;

        private void Awake()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop(bool withChildren = true) => playing = false;

        public bool IsAlive(bool withChildren = true) => playing && (loop || Time.time - startTime < duration);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>The clip PlayOneShot was last given; nothing is heard.</summary>
        public AudioClip lastPlayedClip { get; private set; }

        public void PlayOneShot(AudioClip clip) => lastPlayedClip = clip;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight to the destination on the ground plane, at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        private Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            if (!enabled)
            {
                Debug.LogError("SetDestination can only be called on an active agent.");
                return false;
            }
            destination = target;
            return true;
        }

        public float remainingDistance => destination is Vector3 d ? Flat(d - transform.position).magnitude : 0;

        internal void Step(float dt)
        {
            if (isStopped || !(destination is Vector3 d)) return;
            Vector3 way = Flat(d - transform.position);
            float length = way.magnitude;
            if (length > 1e-4f) transform.position += way * MathF.Min(1, speed * dt / length);
        }

        private static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class RawImage : Behaviour { }
}

namespace TMPro
{
    /// <summary>Stand-in for TextMesh Pro's UI text: it keeps the text.</summary>
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
