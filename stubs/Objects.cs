// Stand-in for the Unity engine, not the engine: game objects, components, the script lifecycle,
// coroutines, and the host's side (Engine) that runs frames as Unity's player loop would.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Clones a game object with copies of its components, at the given pose.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only this object is copied, not its children, and copied fields still point at the
            // original's objects; Unity clones the whole hierarchy and redirects references inside
            // it.
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.SetActive(false);
            clone.tag = original.tag;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component copy = (Component)component.MemberwiseClone();
                if (copy is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                clone.Add(copy);
            }
            clone.SetActive(original.activeSelf);
            return clone;
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                T found = gameObject.activeSelf ? gameObject.GetComponent<T>() : null;
                if (found != null) return found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour) behaviour.Activate();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default;
        }

        /// <summary>Activating runs Awake (first time only) and OnEnable; deactivating stops the coroutines.</summary>
        public void SetActive(bool value)
        {
            // Deactivating calls no OnDisable and leaves child objects running, unlike Unity,
            // which calls OnDisable and deactivates the hierarchy below.
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (Component component in components.ToArray())
            {
                if (component is not MonoBehaviour behaviour) continue;
                if (value) behaviour.Activate();
                else Engine.StopCoroutines(coroutine => coroutine.owner == behaviour);
            }
        }

        /// <summary>Calls the named method on every script of this object, enabled or not.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method no script has is skipped silently, and inactive objects get the message
            // too; Unity's default logs an error for a missing receiver and sends nothing to
            // inactive objects.
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour) behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Looks at this object first, then down through its children.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, unlike Unity, whose default returns components
            // only from active objects.
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    /// <summary>Positions are world positions; moving a transform moves its children with it.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 worldPosition;

        /// <summary>
        /// Rotation and scale are plain fields that children do not follow, unlike Unity.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                bool wasEnabled = isEnabled;
                // Disabling calls no OnDisable here, unlike Unity.
                isEnabled = value;
                if (value && !wasEnabled) BecameEnabled();
            }
        }

        internal virtual void BecameEnabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void BecameEnabled()
        {
            if (awoken && gameObject.activeSelf) Call("OnEnable");
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled) Call("OnEnable");
        }

        /// <summary>Calls a script's own method by name, with the argument if it takes one.</summary>
        internal object Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return null;
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Call(methodName), methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(coroutine => coroutine.owner == this && coroutine.routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(coroutine => coroutine.owner == this && coroutine.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(coroutine => coroutine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(coroutine => coroutine.owner == this);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> nested = new Stack<IEnumerator>();
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds game time, an IEnumerator runs nested.</summary>
        internal void Resume()
        {
            while (!done)
            {
                IEnumerator current = nested.Peek();
                if (!current.MoveNext())
                {
                    nested.Pop();
                    done = nested.Count == 0;
                    continue;
                }
                if (done) return;
                // A yielded Coroutine is neither IEnumerator nor WaitForSeconds, so here it waits
                // one frame rather than until that coroutine ends, as in Unity.
                if (current.Current is IEnumerator inner)
                {
                    nested.Push(inner);
                    continue;
                }
                waitFrame = Engine.frame;
                waitUntil = current.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.Error.WriteLine(message);
        public static void LogError(object message) => System.Console.Error.WriteLine(message);
    }

    /// <summary>
    /// The host's side, not Unity API: runs frames and resets the scene. Physics is not simulated:
    /// the host reports contacts itself with SendMessage("OnTriggerEnter2D"/"OnCollisionEnter2D", ...).
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Advances the clock, runs Start where due, Update, then the coroutines whose wait is over.</summary>
        public static void RunFrame(float seconds)
        {
            // Only Start, Update and coroutines run; FixedUpdate and LateUpdate, which Unity's
            // player loop calls, never do here.
            frame++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started) continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && behaviour.enabled) behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && frame > coroutine.waitFrame && Time.time >= coroutine.waitUntil) coroutine.Resume();
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
        }

        /// <summary>Forgets every object and coroutine, and sets the clock and the active scene back.</summary>
        public static void ResetScene()
        {
            objects.Clear();
            coroutines.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            SceneManagement.SceneManager.activeScene = "";
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.activeSelf) continue;
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabled) live.Add(behaviour);
                }
            }
            return live;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutine.nested.Push(routine);
            coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        internal static void StopCoroutines(System.Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (match(coroutine)) coroutine.done = true;
            }
        }
    }
}
