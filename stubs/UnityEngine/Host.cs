// Stand-in for Unity's player loop, coroutines, time, input and log, plus the host side that the
// start and the tests drive: load a scene, step frames, press, move and release the pointer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static int frame;
        static bool loading;

        // Drops the old scene, builds the new one, then wakes what is active, as a scene load does.
        public static void LoadScene(string name, Action build)
        {
            foreach (GameObject go in scene.Where(go => go.transform.parent == null).ToArray()) Object.DestroyImmediate(go);
            Resources.assets.Clear();
            SceneManagement.SceneManager.activeSceneName = name;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in scene.ToArray()) Awaken(go);
        }

        // Prefabs and Resources assets are kept out of the scene: no Awake, no Update, no hits.
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go) MakeAsset(go);
            Resources.assets[path] = asset;
        }

        public static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Awaken(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>()) Awake(behaviour);
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || loading || behaviour.gameObject.isAsset || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (method != null) ((Action)Delegate.CreateDelegate(typeof(Action), behaviour, method))();
        }

        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            MonoBehaviour[] behaviours = scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (!behaviour || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutine.Ready()) coroutine.Advance();
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.done && coroutine.wait is WaitForEndOfFrame) coroutine.Advance();
            foreach (Object o in toDestroy.ToArray()) Object.DestroyImmediate(o);
            toDestroy.Clear();
            Input.buttonDown = Input.buttonUp = false;
        }

        // Steps frames while any coroutine runs, for at most the given game time.
        public static void Settle(float maxSeconds = 10)
        {
            float elapsed = 0;
            do
            {
                Step();
                elapsed += Time.deltaTime;
            } while (coroutines.Count > 0 && elapsed < maxSeconds);
        }

        public static void Press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.buttonDown = Input.buttonHeld = true;
            Step();
        }

        public static void Move(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Step();
        }

        public static void Release()
        {
            Input.buttonUp = true;
            Input.buttonHeld = false;
            Step();
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal bool done;
        int yieldFrame;
        float resumeTime;
        List<Coroutine> waiting = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready()
        {
            if (done || yieldFrame >= Host.frame) return false;
            switch (wait)
            {
                case Coroutine _:
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.time >= resumeTime;
                case WaitUntil until: return until.predicate();
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                bool more = routine.MoveNext();
                if (done) return;
                if (!more)
                {
                    Stop();
                    foreach (Coroutine parent in waiting) parent.Advance();
                    return;
                }
                wait = routine.Current is IEnumerator nested ? owner.StartCoroutine(nested) : routine.Current;
                yieldFrame = Host.frame;
                if (wait is WaitForSeconds seconds) resumeTime = Time.time + seconds.seconds;
                if (wait is Coroutine child)
                {
                    if (child.done) continue;
                    child.waiting.Add(this);
                }
                return;
            }
        }

        internal void Stop()
        {
            done = true;
            Host.coroutines.Remove(this);
            owner.coroutines.Remove(this);
        }
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly this long and the value can be set, while Unity measures
        /// deltaTime per frame and makes it read-only. WaitForSeconds and time-based interpolation
        /// therefore advance one sixtieth of a second per step.
        /// </summary>
        public static float deltaTime { get; set; } = 1 / 60f;
        internal static float time;
    }

    public static class Input
    {
        internal static bool buttonDown, buttonUp, buttonHeld;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The button number is ignored, so every index reports the one simulated pointer, while
        /// Unity tracks each mouse button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => buttonDown;
        public static bool GetMouseButtonUp(int button) => buttonUp;
        public static bool GetMouseButton(int button) => buttonHeld;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error rather than to Unity's console, which keeps them apart
        /// from the screen Program prints to standard output.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }
}
