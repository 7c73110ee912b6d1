// Stand-in for the Unity engine: the host's side that the engine owns. The frame loop in real
// time, coroutines, triggers, the input feed and the scene list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public bool done;
            public int frame;
            public float wakeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Stopwatch watch = Stopwatch.StartNew();
        private static double lastFrame;
        private static int frame;
        private static float clock;
        internal static bool inFrame;

        /// <summary>Runs frames for that many seconds of real time, at least one.</summary>
        public static void Run(float seconds)
        {
            double end = watch.Elapsed.TotalSeconds + seconds;
            do
            {
                double now = watch.Elapsed.TotalSeconds;
                // The real time since the last frame, at most Unity's default maximum of 1/3 s.
                Time.deltaTime = (float)Math.Min(now - lastFrame, 1 / 3.0);
                lastFrame = now;
                Frame();
                Thread.Sleep(10);
            } while (watch.Elapsed.TotalSeconds < end);
        }

        private static void Frame()
        {
            frame++;
            clock += Time.deltaTime;
            inFrame = true;
            // Unity calls Awake at once when a component is added or an object is instantiated
            // while active; this stub waits for the next frame. It sends no OnEnable or OnDisable
            // at all.
            foreach (MonoBehaviour behaviour in Behaviours(b => !b.awoken))
            {
                if (!behaviour || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Behaviours(b => b.awoken && !b.started))
            {
                if (!behaviour || !behaviour.gameObject.activeInHierarchy) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours(b => b.started))
            {
                if (behaviour && behaviour.gameObject.activeInHierarchy) Send(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.done && routine.frame < frame && clock >= routine.wakeAt) Step(routine);
            }
            routines.RemoveAll(routine => routine.done);
            // Unity sends trigger messages in its physics step before Update; this stub sends them
            // after the frame's Update calls and coroutines.
            Triggers();
            objects.RemoveAll(obj => obj.destroyed);
            inFrame = false;
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
        }

        private static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> which)
        {
            return objects.Where(obj => obj.activeInHierarchy)
                .SelectMany(obj => obj.components.OfType<MonoBehaviour>()).Where(which).ToList();
        }

        /// <summary>Calls a message by Unity's name, private ones included, when the script has it.</summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.GetParameters().Length == args.Length)
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Routine routine in routines)
            {
                if (routine.owner == owner && routine.name == name) routine.done = true;
            }
        }

        /// <summary>A coroutine ends with its object's deactivation or destruction.</summary>
        internal static void EndInactiveRoutines()
        {
            foreach (Routine routine in routines)
            {
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy) routine.done = true;
            }
        }

        /// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds its time.</summary>
        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routine.done = true;
                return;
            }
            routine.frame = frame;
            routine.wakeAt = routine.body.Current is WaitForSeconds wait ? clock + wait.seconds : 0;
        }

        /// <summary>Two colliders touch when their horizontal distance is below the sum of their radii.</summary>
        private static void Triggers()
        {
            // Unlike Unity, no Rigidbody or isTrigger flag is needed here: any two active
            // colliders trigger each other.
            List<Collider> colliders = objects.Where(obj => obj.activeInHierarchy)
                .SelectMany(obj => obj.components.OfType<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector3 a = colliders[i].transform.position, b = colliders[j].transform.position;
                    float distance = (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
                    if (distance < colliders[i].radius + colliders[j].radius) now.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((Collider a, Collider b) in now.Except(touching).ToList()) Touch(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching.Except(now).ToList())
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Touch(a, b, "OnTriggerExit");
            }
            touching = now;
        }

        private static void Touch(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, b);
            foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, a);
        }
    }

    public static class Time
    {
        /// <summary>The real time since the last frame.</summary>
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Returns what the host feeds it; a press lasts for the next frame.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly HashSet<string> buttons = new HashSet<string>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static string[] joystickNames = new string[0];

        /// <summary>
        /// Unity throws an ArgumentException for an axis or button name that is not set up in its
        /// input settings. This stub returns 0 or false for any unknown name.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static string[] GetJoystickNames() => joystickNames;

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressButton(string buttonName) => buttons.Add(buttonName);
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static void SetJoystickNames(params string[] names) => joystickNames = names;

        internal static void EndFrame()
        {
            buttons.Clear();
            keys.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static int pending = -1;

        /// <summary>The host registers the builder of the scene at a build index.</summary>
        public static void RegisterScene(int sceneBuildIndex, Action build) => scenes[sceneBuildIndex] = build;

        /// <summary>At once outside a frame, at the frame's end inside one.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            // Unity never loads within this call but in the next frame; this stub can load at
            // once.
            pending = sceneBuildIndex;
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            foreach (GameObject obj in Engine.objects.ToArray())
            {
                if (obj.transform.parent is null && !obj.kept) Object.Destroy(obj);
            }
            Engine.objects.RemoveAll(obj => obj.destroyed);
            scenes[index]();
        }
    }
}
