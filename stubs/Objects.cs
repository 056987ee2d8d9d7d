// Stand-in for Unity's object model (UnityEngine), written for this project: objects, components,
// behaviours and transforms, with Unity's null for destroyed objects. The engine's part that runs
// them is in StandIn.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Q = System.Numerics.Quaternion;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        private string m_Name;

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static void Destroy(Object obj, float t = 0) => StandIn.Destroy(obj, t);

        public static T Instantiate<T>(T original) where T : Object => StandIn.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => StandIn.Instantiate(original, parent);

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        /// <summary>
        /// Plain reference equality. Unity's Equals compares as its == operator does, so there a
        /// destroyed object equals null; here it does not.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Gives only the name. Unity's ToString adds the object's type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>A prefab: kept out of the scene, so it gets no messages, but cloned as it is.</summary>
        internal bool isAsset;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            StandIn.objects.Add(this);
        }

        public Transform transform { get; internal set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && !destroyed && !isAsset
            && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) StandIn.Propagate(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)StandIn.AddComponent(this, typeof(T));

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's and its active descendants' components of type T.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
                if (c is T item) found.Add(item);
            foreach (var child in t.children) Collect(child, found);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awoken && gameObject.activeInHierarchy) StandIn.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => StandIn.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)StandIn.FindMethod(GetType(), methodName, 0).Invoke(this, null));

        public void StopCoroutine(IEnumerator routine) => StandIn.StopCoroutines(c => c.routine == routine);

        public void StopCoroutine(Coroutine routine) => StandIn.StopCoroutines(c => c == routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Holds one required type. Unity's attribute also has constructors that take two or three
        /// types.
        /// </summary>
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>
    /// Position and rotation relative to the parent; scale is kept but does not affect children.
    /// </summary>
    public class Transform : Component
    {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Q m_LocalRotation = Q.Identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => m_Parent; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Q rot = Rotation;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Rotation = rot;
            }
            if (wasActive != gameObject.activeInHierarchy) StandIn.Propagate(gameObject, !wasActive);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.position + Turn(m_Parent.Rotation, m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : Turn(Q.Inverse(m_Parent.Rotation), value - m_Parent.position);
        }

        internal Q Rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.Rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Q.Inverse(m_Parent.Rotation) * value;
        }

        /// <summary>
        /// This property and localEulerAngles can only be set here; Unity's can also be read.
        /// </summary>
        public Vector3 eulerAngles { set => Rotation = Euler(value); }

        public Vector3 localEulerAngles { set => m_LocalRotation = Euler(value); }

        public Vector3 forward
        {
            get => Turn(Rotation, Vector3.forward);
            set => Rotation = LookRotation(value, Vector3.up);
        }

        public Vector3 up
        {
            get => Turn(Rotation, Vector3.up);
            // Turns the current rotation by the shortest arc from the current up to the new value,
            // so any earlier turn around that axis is kept. Unity instead sets the rotation to
            // Quaternion.FromToRotation(Vector3.up, value), which drops such a turn.
            set => Rotation = FromTo(up, value) * Rotation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_LocalRotation *= Euler(eulers);
            else Rotation = Euler(eulers) * Rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Q q = Q.CreateFromAxisAngle(axis.normalized.N, angle * MathF.PI / 180f);
            position = point + Turn(q, position - point);
            Rotation = q * Rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? Turn(Rotation, translation) : translation;

        public void LookAt(Transform target) => forward = target.position - position;

        private static Vector3 Turn(Q q, Vector3 v) => Vector3.From(System.Numerics.Vector3.Transform(v.N, q));

        /// <summary>Unity's order: z, then x, then y.</summary>
        private static Q Euler(Vector3 e) => Q.CreateFromYawPitchRoll(e.y * MathF.PI / 180f, e.x * MathF.PI / 180f, e.z * MathF.PI / 180f);

        private static Q LookRotation(Vector3 forward, Vector3 up)
        {
            if (forward.magnitude < 1e-6f) return Q.Identity;
            Vector3 z = forward.normalized, x = Vector3.Cross(up, z);
            if (x.magnitude < 1e-6f) x = Vector3.Cross(new Vector3(0, 0, -1), z);
            x = x.normalized;
            Vector3 y = Vector3.Cross(z, x);
            return Q.CreateFromRotationMatrix(new System.Numerics.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1));
        }

        private static Q FromTo(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            float angle = Vector3.Angle(from, to) * MathF.PI / 180f;
            if (axis.magnitude < 1e-6f)
            {
                if (angle < 1f) return Q.Identity;
                axis = Vector3.Cross(from, MathF.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up);
            }
            return Q.CreateFromAxisAngle(axis.normalized.N, angle);
        }
    }

    public class RectTransform : Transform { }
}
