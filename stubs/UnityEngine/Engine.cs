// Stand-in for the Unity engine, which can't run here: its frame loop, scenes, time, input and
// application. Engine holds what the stand-in adds beyond the members the project calls: run a
// frame, press a key, register and load scenes, reset for a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public float wake;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        internal static AsyncOperation loading;
        internal static string nextScene;
        internal static KeyCode? pressed;
        static int frame;

        /// <summary>Scenes by name: each builds its objects in code when loaded.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Set once Application.Quit was called.</summary>
        public static bool Quit;

        /// <summary>Destroys every object that DontDestroyOnLoad did not keep, builds the scene and starts it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                    go.Kill();
            }
            loading = null;
            nextScene = null;
            Application.loadedLevelName = name;
            Console.WriteLine("Scene loaded: " + name);
            Scenes[name]();
            Live().ToArray();
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) => pressed = key;

        /// <summary>One frame: Start, Update, Invokes, coroutines, Destroys, then a pending scene load.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Live().ToArray())
            {
                if (behaviour)
                    behaviour.Send("Update");
            }
            foreach (var invoke in invokes.ToArray())
            {
                if (invoke.time <= Time.time && invokes.Remove(invoke) && invoke.owner)
                    invoke.owner.Send(invoke.method);
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.frame < frame && routine.wake <= Time.time && routines.Contains(routine))
                    Step(routine);
            }
            foreach (var destroy in destroys.ToArray())
            {
                if (destroy.time <= Time.time && destroys.Remove(destroy))
                    destroy.obj.Kill();
            }
            // A destroyed behaviour's coroutines and Invokes end with it.
            routines.RemoveAll(r => !r.owner);
            invokes.RemoveAll(i => !i.owner);
            pressed = null;
            if (loading != null)
            {
                loading.progress = Math.Min(0.9f, loading.progress + seconds / 2);
                if (loading.allowSceneActivation && loading.progress >= 0.9f)
                {
                    loading.progress = 1f;
                    loading.isDone = true;
                    LoadScene(loading.scene);
                }
            }
            // A load waits behind an async load that is still pending.
            if (nextScene != null && loading == null)
                LoadScene(nextScene);
        }

        /// <summary>The enabled behaviours of active objects, each started before it is returned.</summary>
        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour behaviour in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour && behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                if (behaviour && behaviour.enabled)
                    yield return behaviour;
            }
        }

        internal static void Step(Routine routine)
        {
            if (!routine.owner || !routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.wake = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        /// <summary>Destroys every object and forgets all timers, for a fresh start in a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                go.Kill();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            loading = null;
            nextScene = null;
            Quit = false;
            Time.time = 0f;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed == key;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation = true;
        /// <summary>Rises over frames to 0.9; the scene loads once allowSceneActivation is set.</summary>
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BusGame");

        /// <summary>Settable here, so that a test saves in a folder of its own.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            set => dataPath = value;
        }

        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) => Engine.nextScene = name;
        public static AsyncOperation LoadLevelAsync(string name) => Engine.loading = new AsyncOperation { scene = name };
        public static void OpenURL(string url) => Console.WriteLine("Opened " + url);

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            Engine.Quit = true;
        }
    }
}
