// Stand-in for the Unity engine's core (namespace UnityEngine): objects, components, transforms, 2D physics
// components, camera, audio, animator, time, input, logging and JSON. It holds only the state the scripts use;
// the frame loop that drives it is Engine.cs. No rendering, no sound, no solid collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Dead => destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.Dead;
            bool bGone = b is null || b.Dead;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        // A copy of the object (or of the component's object) and its components, under parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Type[] rect = source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0];
            GameObject copy = new GameObject(source.name + "(Clone)", rect) { tag = source.tag, active = source.active };
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            // Only the object's own components are copied, not its children as in Unity, and each
            // copy is shallow: fields that point at the original or its parts still point there,
            // whereas Unity re-points references inside the copied object at the copy.
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.Attach(clone);
            }
            copy.transform.SetParent(parent);
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf(original as Component)];
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool isStatic;
        public Transform transform;
        internal bool active = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(type));
            }
            Engine.objects.Add(this);
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Transform t)
            {
                transform = t;
            }
            return component;
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the scripts whose active
        /// state changes.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public bool CompareTag(string value) => tag == value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T[] GetComponentsInChildren<T>() => Tree().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        // The object and all below it.
        public IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Dead => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's enabled.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.stopped = true;
            }
        }

        public void StopAllCoroutines() => Engine.coroutines.FindAll(c => c.owner == this).ForEach(c => c.stopped = true);
    }

    public class Transform : Component
    {
        /// <summary>
        /// A world position on its own: moving a parent leaves its children where they are, unlike
        /// Unity, where children move with the parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Nothing here turns, so the axes are the world's.
        public Vector3 right => new Vector3(1, 0);

        public Vector3 up => new Vector3(0, 1);

        // Positions are kept in world space, so worldPositionStays changes nothing.
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int frame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal string sceneName;
        public float progress;
        public bool allowSceneActivation = true;
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    // The collider of a tilemap: one square outline for each tile of the Tilemap on its object.
    public class CompositeCollider2D : Collider2D
    {
        private Vector3Int[] Cells() => GetComponent<Tilemaps.Tilemap>().cells.OrderBy(c => c.y).ThenBy(c => c.x).ToArray();

        /// <summary>
        /// One path per tile; Unity joins touching tiles into shared outlines, so it reports fewer
        /// paths for the same map.
        /// </summary>
        public int pathCount => Cells().Length;

        public int GetPath(int index, List<Vector2> points)
        {
            Vector3Int c = Cells()[index];
            points.Clear();
            points.AddRange(new[] { new Vector2(c.x, c.y), new Vector2(c.x + 1, c.y), new Vector2(c.x + 1, c.y + 1), new Vector2(c.x, c.y + 1) });
            return points.Count;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Console.WriteLine($"Sound: {clip?.name} (volume {volumeScale:0.##})");
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) => Console.WriteLine($"Animator {gameObject.name}: {name}");
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime => Engine.frameTime * timeScale;
    }

    public enum KeyCode
    {
        Space,
        Escape,
        W,
        A,
        S,
        D,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Any axis name other than "Horizontal" reads W, S and the vertical arrows, whereas Unity
        /// throws for an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        private static float Axis(KeyCode key, KeyCode arrow) => down.Contains(key) || held.Contains(key) || down.Contains(arrow) || held.Contains(arrow) ? 1f : 0f;

        // For the host: a key pressed for the coming frame, or held down until let go.
        public static void Press(KeyCode key) => down.Add(key);

        public static void Hold(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key))
            {
                down.Add(key);
            }
            else if (!isDown)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame() => down.Clear();

        internal static void Clear()
        {
            down.Clear();
            held.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's JsonUtility, this also fills public properties, and malformed text throws
        /// JsonException rather than ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
