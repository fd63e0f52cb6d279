// Stand-in for the Unity player: the frame loop (fixed steps, Start, Update, coroutines, tweens,
// timed destroys, then the end of the frame), and UnityEngine.Time, Input, KeyCode, Cursor,
// Application and Debug. Engine is not Unity's: it is what the host calls to play the player's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneState
        {
            internal string m_Name;
            internal int m_BuildIndex;
            internal bool m_Loaded = true;
        }

        internal static readonly List<(string name, Action build)> s_BuildList = new List<(string, Action)>();
        internal static readonly List<SceneState> s_Loaded = new List<SceneState>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroys = new List<Object>();
        internal static readonly List<(Object obj, float delay)> s_TimedDestroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Action> s_NextFrame = new List<Action>();
        internal static readonly List<Action> s_SceneOperations = new List<Action>();
        internal static SceneState s_Active;
        internal static SceneState s_Building;
        static float s_FixedTime;

        /// <summary>
        /// Set by Application.Quit; the host then stops playing frames.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Where objects made outside a scene load go: the active scene, or the last one loaded
        /// while the active one is being replaced.
        /// </summary>
        internal static SceneState DefaultScene => s_Building ?? (s_Active != null && s_Active.m_Loaded ? s_Active : s_Loaded.LastOrDefault());

        public static void Register(string name, Action build) => s_BuildList.Add((name, build));

        /// <summary>
        /// Loads build index 0 at once, as the player does on launch.
        /// </summary>
        public static void Start()
        {
            Load(0, false);
            EndOfFrame();
        }

        /// <summary>
        /// An object outside every scene, never woken, updated or found: what Instantiate copies.
        /// </summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, null);

        /// <summary>
        /// The object of that name (or its clone) in the loaded scenes, most recent scene first.
        /// </summary>
        public static GameObject Find(string name, bool includeInactive)
        {
            return s_Loaded.AsEnumerable().Reverse().SelectMany(s => s_Objects.Where(o => o.sceneState == s))
                .FirstOrDefault(o => (o.m_Name == name || o.m_Name == name + "(Clone)") && (includeInactive || o.activeInHierarchy));
        }

        public static void Frame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.s_UnscaledTime += deltaTime;
            List<Action> later = s_NextFrame.ToList();
            s_NextFrame.Clear();
            later.ForEach(Guard);
            RunStarts();
            s_FixedTime += Time.deltaTime;
            // The fixed-step time has no cap, so one long frame runs as many fixed steps as fit,
            // whereas Unity limits a frame's catch-up by Time.maximumDeltaTime.
            while (s_FixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                s_FixedTime -= Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(true);
            }
            RunStarts();
            Call("Update");
            ResumeCoroutines(false);
            DOTween.Advance(Time.deltaTime, deltaTime);
            for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
            {
                (Object obj, float delay) = s_TimedDestroys[i];
                s_TimedDestroys[i] = (obj, delay - Time.deltaTime);
                if (delay - Time.deltaTime <= 0)
                {
                    s_PendingDestroys.Add(obj);
                    s_TimedDestroys.RemoveAt(i);
                }
            }
            EndOfFrame();
        }

        /// <summary>
        /// Ends the program's session: every loaded object is destroyed and PlayerPrefs saved.
        /// </summary>
        public static void Quit()
        {
            foreach (SceneState scene in s_Loaded.ToList())
            {
                UnloadNow(scene);
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Quits and forgets everything, so that the next Start is a fresh launch.
        /// </summary>
        public static void Reset()
        {
            Quit();
            s_BuildList.Clear();
            s_Objects.Clear();
            s_PendingDestroys.Clear();
            s_TimedDestroys.Clear();
            s_Coroutines.Clear();
            s_NextFrame.Clear();
            s_SceneOperations.Clear();
            s_Active = null;
            s_FixedTime = 0;
            QuitRequested = false;
            Time.time = Time.s_UnscaledTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            PlayerPrefs.s_Values = null;
            Application.s_PersistentDataPath = null;
            DOTween.s_Tweens.Clear();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        /// <summary>
        /// The components of that type that are awake, enabled and on active objects, in the order
        /// their objects were made.
        /// </summary>
        internal static List<T> Live<T>() where T : Component => s_Objects.SelectMany(o => o.m_Components).OfType<T>().Where(c => c.m_Live).ToList();

        static void Call(string message)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.m_Live && MonoBehaviour.FindMessage(behaviour.GetType(), message) != null)
                {
                    behaviour.Send(message);
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.m_Started))
            {
                if (behaviour.m_Live)
                {
                    behaviour.m_Started = true;
                    behaviour.Send("Start");
                }
            }
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToList())
            {
                if (coroutine.WaitsForFixedUpdate == fixedStep && (fixedStep || coroutine.m_Frame != Time.frameCount) && !coroutine.Step())
                {
                    s_Coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>
        /// Wakes what is newly active (Awake, OnEnable) and disables what is no longer live, for
        /// objects in a loaded scene that is not being built.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            SceneState scene = go.sceneState;
            if (go.m_Destroyed || scene == null || !scene.m_Loaded || scene == s_Building)
            {
                return;
            }
            foreach (Component component in go.m_Components.ToList())
            {
                if (go.activeInHierarchy && !component.m_Awake)
                {
                    component.m_Awake = true;
                    (component as MonoBehaviour)?.Send("Awake");
                }
                bool live = go.activeInHierarchy && component.m_Awake && component.IsEnabled && !component.m_Destroyed;
                if (live != component.m_Live)
                {
                    component.m_Live = live;
                    (component as MonoBehaviour)?.Send(live ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            List<Component> components = obj is GameObject go
                ? go.transform.Hierarchy().SelectMany(t => t.gameObject.m_Components).ToList()
                : new List<Component> { (Component)obj };
            foreach (Component component in components.Where(c => c.m_Live))
            {
                component.m_Live = false;
                (component as MonoBehaviour)?.Send("OnDisable");
            }
            foreach (Component component in components.Where(c => c.m_Awake))
            {
                (component as MonoBehaviour)?.Send("OnDestroy");
            }
            foreach (Component component in components)
            {
                component.m_Destroyed = true;
                component.gameObject.m_Destroyed |= component is Transform;
                s_Objects.Remove(component is Transform ? component.gameObject : null);
            }
            if (obj is GameObject destroyed)
            {
                destroyed.transform.m_Parent?.m_Children.Remove(destroyed.transform);
            }
            else
            {
                ((Component)obj).gameObject.m_Components.Remove((Component)obj);
            }
        }

        internal static void Load(int buildIndex, bool additive)
        {
            if (!additive)
            {
                foreach (SceneState loaded in s_Loaded.ToList())
                {
                    UnloadNow(loaded);
                }
            }
            SceneState scene = new SceneState { m_Name = s_BuildList[buildIndex].name, m_BuildIndex = buildIndex };
            s_Loaded.Add(scene);
            s_Building = scene;
            Guard(s_BuildList[buildIndex].build);
            s_Building = null;
            foreach (GameObject go in s_Objects.Where(o => o.sceneState == scene).ToList())
            {
                Refresh(go);
            }
            if (!additive || s_Active == null || !s_Active.m_Loaded)
            {
                s_Active = scene;
            }
        }

        internal static void UnloadNow(SceneState scene)
        {
            foreach (GameObject root in s_Objects.Where(o => o.transform.m_Parent == null && o.m_Scene == scene).ToList())
            {
                DestroyNow(root);
            }
            scene.m_Loaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene && s_Loaded.Count > 0)
            {
                s_Active = s_Loaded.Last();
            }
        }

        static void EndOfFrame()
        {
            do
            {
                while (s_PendingDestroys.Count > 0)
                {
                    List<Object> destroys = s_PendingDestroys.ToList();
                    s_PendingDestroys.Clear();
                    destroys.ForEach(DestroyNow);
                }
                if (s_SceneOperations.Count > 0)
                {
                    Action operation = s_SceneOperations[0];
                    s_SceneOperations.RemoveAt(0);
                    Guard(operation);
                }
            }
            while (s_PendingDestroys.Count > 0 || s_SceneOperations.Count > 0);
            Input.EndFrame();
            Time.frameCount++;
        }
    }

    public static class Time
    {
        internal static float s_UnscaledTime;

        /// <summary>
        /// This stays the frame's scaled delta inside FixedUpdate too, where Unity returns
        /// fixedDeltaTime instead.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 with no setter, whereas Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// This advances once per frame and does not change across the fixed steps, whereas Unity
        /// returns fixedTime when read inside FixedUpdate.
        /// </summary>
        public static float time { get; internal set; }
        internal static int frameCount;
    }

    /// <summary>
    /// The members here are numbered from 0, unlike Unity's KeyCode, whose values follow character
    /// codes (A is 97, Space is 32), so casts to int give other numbers.
    /// </summary>
    public enum KeyCode
    {
        A,
        C,
        D,
        S,
        W,
        Space,
        Escape,
        LeftControl,
        Mouse0
    }

    /// <summary>
    /// The host sets the keys and mouse movement; key-down flags and mouse movement last one frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        /// <summary>
        /// An axis name the host has not set this frame reads 0, with no smoothing, whereas Unity
        /// throws for an axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
            {
                s_Down.Add(key);
            }
            else if (!held)
            {
                s_Held.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Axes.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            s_Held.Clear();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        internal static string s_PersistentDataPath;

        /// <summary>
        /// This value is only stored, because the host's deltaTime paces Engine.Frame, unlike
        /// Unity, which caps the frame rate by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// A folder for this game under the user's data folder, unless the host sets one.
        /// </summary>
        public static string persistentDataPath
        {
            // Each read creates the folder, and the setter lets the host move it, whereas Unity's
            // path is read-only and built from the company and product names.
            get => Directory.CreateDirectory(s_PersistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DiceGame")).FullName;
            set => s_PersistentDataPath = value;
        }

        /// <summary>
        /// This only sets the flag for the host, with nothing unloaded or destroyed here, whereas
        /// Unity's player begins shutting down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>
    /// Logs go to standard error; the Draw calls draw nothing.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration = 0)
        {
        }
    }
}
