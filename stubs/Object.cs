// Stand-in for UnityEngine's Object, GameObject, Component, Transform and MonoBehaviour: only the
// members the scripts call, with Unity's null semantics for destroyed objects and its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("example")]

namespace UnityEngine
{
    public class Object
    {
        public string name = string.Empty;
        internal bool m_destroyed;

        static bool IsNull(Object a_obj)
        {
            return ReferenceEquals(a_obj, null) || a_obj.m_destroyed;
        }

        public static implicit operator bool(Object a_obj) { return !IsNull(a_obj); }
        public static bool operator ==(Object a_lhs, Object a_rhs)
        {
            if (IsNull(a_lhs) || IsNull(a_rhs)) return IsNull(a_lhs) && IsNull(a_rhs);
            return ReferenceEquals(a_lhs, a_rhs);
        }
        public static bool operator !=(Object a_lhs, Object a_rhs) { return !(a_lhs == a_rhs); }
        public override bool Equals(object a_other) { return a_other is Object o ? this == o : a_other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unlike Unity, which delays destruction until the end of the current frame, this stub
        /// marks the object destroyed at once, so it tests as null straight away.
        /// </summary>
        public static void Destroy(Object a_obj)
        {
            if (IsNull(a_obj)) return;
            a_obj.m_destroyed = true;
            if (a_obj is Component component)
            {
                component.gameObject.m_components.Remove(component);
            }
            else if (a_obj is GameObject go)
            {
                foreach (var c in go.m_components) c.m_destroyed = true;
                foreach (var child in go.transform.m_children) Destroy(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every GameObject of the running scene, so that the next scene can clear it.</summary>
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string a_name = "New Game Object", params Type[] a_components)
        {
            name = a_name;
            s_scene.Add(this);
            foreach (var type in a_components)
            {
                AddComponent(type);
            }
            if (transform == null)
            {
                AddComponent(typeof(Transform));
            }
        }

        public Component AddComponent(Type a_type)
        {
            var component = (Component)Activator.CreateInstance(a_type, true);
            component.gameObject = this;
            component.name = name;
            if (component is Transform t)
            {
                if (transform != null) return transform;
                transform = t;
            }
            m_components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in m_components)
            {
                if (c is T found) return found;
            }
            return null;
        }

        /// <summary>Shows or hides the object on screen; no script reads it back, so nothing is kept.</summary>
        public void SetActive(bool a_value) { }

        /// <summary>Destroys every object of the previous scene, as loading a new scene does.</summary>
        internal static void ClearScene()
        {
            foreach (var go in s_scene.ToArray()) Destroy(go);
            s_scene.Clear();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
            }
        }

        /// <summary>
        /// Only direct children are matched, by exact name. Unity's Transform.Find also takes a
        /// path such as "a/b" to go down several levels, which this stub does not.
        /// </summary>
        public Transform Find(string a_name)
        {
            foreach (var child in m_children)
            {
                if (child.gameObject.name == a_name) return child;
            }
            return null;
        }

        /// <summary>
        /// Unity's Rotate(axis, angle) turns about the local axis by default, multiplying on the
        /// right. This stub multiplies on the left, turning about the world axis.
        /// </summary>
        public void Rotate(Vector3 a_axis, float a_angle)
        {
            rotation = Quaternion.AngleAxis(a_angle, a_axis) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal float m_resumeAt;
        internal int m_resumeFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The coroutines that are waiting to be resumed, in the order they were started.</summary>
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        /// <summary>
        /// Unity's print logs through Debug.Log, while this stub writes the message to standard
        /// output.
        /// </summary>
        public static void print(object a_message)
        {
            Console.WriteLine(a_message);
        }

        public Coroutine StartCoroutine(IEnumerator a_routine)
        {
            return Run(new Coroutine { m_owner = this, m_routine = a_routine });
        }

        /// <summary>Stops every coroutine that this behaviour started.</summary>
        public void StopAllCoroutines()
        {
            s_coroutines.RemoveAll(c => c.m_owner == this);
        }

        static Coroutine Run(Coroutine a_coroutine)
        {
            s_coroutines.Add(a_coroutine);
            Step(a_coroutine);
            return a_coroutine;
        }

        /// <summary>Runs a coroutine up to its next yield; an exception ends only that coroutine.</summary>
        static void Step(Coroutine a_coroutine)
        {
            bool more;
            try
            {
                more = a_coroutine.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                s_coroutines.Remove(a_coroutine);
                return;
            }
            var wait = a_coroutine.m_routine.Current as WaitForSeconds;
            a_coroutine.m_resumeAt = wait != null ? Time.time + wait.m_seconds : 0.0f;
            a_coroutine.m_resumeFrame = Time.frameCount + 1;
        }

        /// <summary>Calls a message method (Awake, Start, Update, Compile ...) if the behaviour has it;
        /// an exception is logged and ends only that call.</summary>
        internal static void SendMessageTo(MonoBehaviour a_target, string a_methodName)
        {
            var method = a_target.GetType().GetMethod(a_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null) return;
            try
            {
                method.Invoke(a_target, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>One frame of the player loop: Update on each live behaviour, then the coroutines
        /// that are due. Returns whether any coroutine is left.</summary>
        internal static bool RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (var go in GameObject.s_scene.ToArray())
            {
                foreach (var c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb && mb.enabled) SendMessageTo(mb, "Update");
                }
            }
            foreach (var coroutine in s_coroutines.ToArray())
            {
                if (!s_coroutines.Contains(coroutine)) continue;
                if (!coroutine.m_owner)
                {
                    s_coroutines.Remove(coroutine);
                    continue;
                }
                if (coroutine.m_resumeFrame <= Time.frameCount && coroutine.m_resumeAt <= Time.time) Step(coroutine);
            }
            return s_coroutines.Count > 0;
        }

        /// <summary>Starts a new scene: no objects, no coroutines, time at zero.</summary>
        internal static void ResetPlayer()
        {
            GameObject.ClearScene();
            s_coroutines.Clear();
            Time.time = 0.0f;
            Time.frameCount = 0;
            Application.s_quitRequested = false;
        }
    }
}
