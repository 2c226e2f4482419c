// Stand-in for the Unity engine's API (UnityEngine), not the engine: only the types and members that
// the game's scripts call, plus AddComponent for the host. No rendering, physics or audio device: a
// sound that plays is a printed line. The frame loop that drives the scripts is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Destroy only sets this flag and queues the object. Unlike Unity, whose overloaded ==
        /// makes a destroyed object equal null, this stub has no such operator, so a destroyed
        /// object's reference stays non-null.
        /// </summary>
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Destroys a GameObject or one component at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.m_Destroyed = true;
            EngineLoop.s_Destroyed.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // The clone is a new, empty GameObject with only the name and position. Unlike Unity,
            // which copies the original's components and children, nothing is copied here, and the
            // rotation argument is ignored.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.transform.SetParent(parent);
            clone.transform.position = position;
            return clone;
        }

        /// <summary>
        /// Components of type T on active objects only.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.s_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            m_Components.Add(transform);
            EngineLoop.s_Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unlike Unity, which runs Awake and OnEnable or OnDisable as
        /// an object is switched on or off, no message is sent, and a pending Awake waits for the
        /// next EngineLoop.Frame.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A script's Awake runs now on an active object, else when the object first is active in a
        /// frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_Components.Add(component);
            EngineLoop.Awake(component as MonoBehaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Position only moves with the parent: no rotation or scale is passed on to children.
    /// </summary>
    public class Transform : Component
    {
        private readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }
        public int childCount => m_Children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform newParent)
        {
            parent?.m_Children.Remove(this);
            parent = newParent;
            newParent?.m_Children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>
        /// Runs the routine to its first yield now; the frame loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.Resume(new Coroutine { m_Routine = routine });
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.s_Coroutines.Remove(routine);
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Coroutine
    {
        internal IEnumerator m_Routine;
        internal double m_ResumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 right => new Vector3(1, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => s_Random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Collider2D : Component { }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
