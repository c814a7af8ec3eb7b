// Stand-in for the Unity engine's scene objects and frame (UnityEngine): objects, components,
// messages by name, coroutines, destroys and scene loads, as far as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool alive => !destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only whole GameObjects can be destroyed here: passing a component makes the cast throw,
        /// unlike Unity, which then removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Time.time + t));

        /// <summary>
        /// This also casts to GameObject, so a component throws, unlike Unity, which keeps the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> live = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is TextMesh)
            {
                AddComponent<MeshRenderer>();
            }
            return component;
        }

        public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                // A shallow copy: fields pointing into the original still point there, and started
                // is copied, so a clone of a started script gets no Awake or Start, unlike Unity,
                // which remaps references to the copy and wakes clones.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool alive => !gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        Vector3 local;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Vector3 position
        {
            // Only offsets add up: a parent's rotation and localScale are ignored, unlike Unity.
            get => parentTransform is null ? local : Offset(parentTransform.position, local, 1);
            set => local = parentTransform is null ? value : Offset(value, parentTransform.position, -1);
        }

        static Vector3 Offset(Vector3 a, Vector3 b, float sign) => new Vector3(a.x + sign * b.x, a.y + sign * b.y, a.z + sign * b.z);

        // Setting the parent keeps the world position, as the engine does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform is null ? 0 : parentTransform.children.IndexOf(this);
        public void Translate(Vector3 translation) => position = Offset(position, translation, 1);
    }

    /// <summary>The engine's player loop: the start and the tests run it one frame a call.</summary>
    public static class Engine
    {
        internal static List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Physics2D.Simulate();
            Each(s => !s.started, s =>
            {
                s.started = true;
                // Awake runs only for an enabled script and right before its own Start, unlike
                // Unity, which calls Awake on activation even for a disabled script.
                Send(s, "Awake");
                Send(s, "Start");
            });
            Each(s => s.started, s => Send(s, "Update"));
            // The list is copied after Update, so a routine started there that yields null resumes
            // in this same frame, unlike Unity, which waits for the next frame.
            foreach (var routine in routines.ToList())
            {
                if (!routines.Contains(routine) || Time.time < routine.due)
                {
                    continue;
                }
                routines.Remove(routine);
                if (routine.owner != null && routine.owner.gameObject.activeInHierarchy)
                {
                    Resume(routine.owner, routine.routine);
                }
            }
            Each(s => s.started, s => Send(s, "LateUpdate"));
            foreach (var destroy in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                DestroyNow(destroy.target);
            }
            if (SceneManager.pending != null)
            {
                string scene = SceneManager.pending;
                SceneManager.pending = null;
                foreach (GameObject root in GameObject.live.Where(g => g.transform.parent is null && !g.kept).ToList())
                {
                    DestroyNow(root);
                }
                // A name that was never registered throws KeyNotFoundException here, unlike Unity,
                // which logs an error.
                SceneManager.scenes[scene]();
            }
            Input.fingerPressed = false;
            Input.keyPressed = null;
        }

        static void Each(Func<MonoBehaviour, bool> due, Action<MonoBehaviour> run)
        {
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (script.enabled && script.gameObject.activeInHierarchy && due(script))
                {
                    run(script);
                }
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>Calls a message by name, private ones too; a failing script is logged and the frame goes on.</summary>
        public static void Send(MonoBehaviour script, string message, object argument = null)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, argument);
            }
        }

        static void DestroyNow(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (Transform child in target.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (script.enabled && target.activeInHierarchy)
                {
                    Send(script, "OnDisable");
                }
                Send(script, "OnDestroy");
            }
            target.destroyed = true;
            target.transform.parent?.children.Remove(target.transform);
            GameObject.live.Remove(target);
            routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, target));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The builders of the scenes, registered by the start (there are no scene files).</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
