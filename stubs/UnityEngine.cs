// Stand-in for the Unity engine's objects and their lifecycle (UnityEngine.CoreModule), not the engine:
// only what the game's scripts call. Engine.Step is the stand-in's own frame step, with which a host
// (the example, the tests) plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        // destroying: Destroy was called this frame; destroyed: it took effect, and the object now equals null.
        internal bool destroying, destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }

        public static Object FindObjectOfType(Type type) { return Engine.Live(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live(typeof(T)).Cast<T>().ToArray(); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return base.Equals(other); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component
        {
            // Activator with nonPublic: a script's constructor may be private, as the engine creates components itself.
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive children are searched too, unlike Unity, whose GetComponentInChildren without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public void SendMessage(string methodName, string value)
        {
            // A method that no component has is skipped silently, unlike Unity's SendMessage,
            // which by default reports an error when nothing receives it.
            foreach (Component component in components.ToList())
                Engine.Message(component, methodName, value);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only direct children are matched by exact name; Unity's Transform.Find also takes a path
        /// of names split by "/".
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Engine.Refresh(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }
    }

    public class WaitForEndOfFrame { }

    /// <summary>The engine's player loop, stepped by the host one frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> doomed = new List<Object>();
        static List<(MonoBehaviour, IEnumerator)> nextFrame = new List<(MonoBehaviour, IEnumerator)>();
        static List<(MonoBehaviour, IEnumerator)> endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
        internal static string sceneToLoad;

        /// <summary>Advances time by dt and runs one frame: Starts, Updates, Invokes, coroutines, OnGUI, end of frame.</summary>
        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            var waiting = nextFrame;
            nextFrame = new List<(MonoBehaviour, IEnumerator)>();
            // Starts may add behaviours, whose Starts also run before this frame's Updates.
            List<MonoBehaviour> fresh;
            while ((fresh = Running().Where(b => !b.started).ToList()).Count > 0)
                foreach (MonoBehaviour behaviour in fresh.Where(IsRunning))
                {
                    behaviour.started = true;
                    Message(behaviour, "Start");
                }
            Each("Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.owner != null)
                    Message(due.owner, due.method);
            }
            Resume(waiting);
            Each("OnGUI");
            waiting = endOfFrame;
            endOfFrame = new List<(MonoBehaviour, IEnumerator)>();
            Resume(waiting);
            Flush();
            if (sceneToLoad != null)
            {
                foreach (GameObject root in objects.Where(g => !g.kept && g.transform.parent == null).ToList())
                    Destroy(root);
                Flush();
                string scene = sceneToLoad;
                sceneToLoad = null;
                SceneManagement.SceneManager.Loaded(scene);
            }
        }

        /// <summary>Destroys every object and forgets what the engine kept, for a fresh start (the tests).</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToList())
                Destroyed(gameObject);
            objects.Clear();
            invokes.Clear();
            doomed.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            sceneToLoad = null;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            Application.platform = RuntimePlatform.Android;
        }

        static List<MonoBehaviour> Running()
        {
            return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(IsRunning).ToList();
        }

        static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.awoken && !behaviour.destroying && !behaviour.gameObject.destroying && behaviour.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Running())
                if (behaviour.started && IsRunning(behaviour))
                    Message(behaviour, message);
        }

        internal static Type FindType(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);
        }

        /// <summary>Calls a message by name, private ones too, if the object's class has it.</summary>
        internal static void Message(Component target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                return;
            try
            {
                info.Invoke(target, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Awake once, when the behaviour first is in an active hierarchy; then OnEnable or OnDisable as that changes.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            bool active = behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.destroying;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Message(behaviour, "Awake");
            }
            if (active && !behaviour.enabledNow && IsRunning(behaviour))
            {
                behaviour.enabledNow = true;
                Message(behaviour, "OnEnable");
            }
            else if (!active && behaviour.enabledNow)
            {
                behaviour.enabledNow = false;
                Message(behaviour, "OnDisable");
            }
        }

        internal static void Refresh(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                Wake(behaviour);
            foreach (Transform child in gameObject.transform.children.ToList())
                Refresh(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            obj.destroying = true;
            doomed.Add(obj);
        }

        // Destroy takes effect here, at the end of the frame: OnDisable, then the object equals null.
        static void Flush()
        {
            foreach (Object obj in doomed.ToList())
            {
                if (obj is GameObject gameObject && !gameObject.destroyed)
                {
                    Destroyed(gameObject);
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                }
                else if (obj is Component component && !component.destroyed)
                {
                    if (component is MonoBehaviour behaviour && behaviour.enabledNow)
                        Message(behaviour, "OnDisable");
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            doomed.Clear();
        }

        static void Destroyed(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToList())
                Destroyed(child.gameObject);
            foreach (Component component in gameObject.components)
            {
                if (component is MonoBehaviour behaviour && behaviour.enabledNow)
                {
                    behaviour.enabledNow = false;
                    Message(behaviour, "OnDisable");
                }
                component.destroyed = true;
            }
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }

        /// <summary>
        /// Any yielded value other than WaitForEndOfFrame resumes the routine next frame, so a
        /// yielded nested routine is not run as Unity would run it.
        /// </summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext())
                return;
            (routine.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add((owner, routine));
        }

        static void Resume(List<(MonoBehaviour owner, IEnumerator routine)> waiting)
        {
            // An owner that is only deactivated keeps its coroutines running here, while Unity
            // stops them when the object is deactivated.
            foreach (var (owner, routine) in waiting)
                if (owner != null)
                    Resume(owner, routine);
        }
    }
}
