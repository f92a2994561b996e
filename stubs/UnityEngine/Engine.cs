// Stand-in for the Unity engine: the player loop, stepped by the host a frame at a time, and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Host-facing: the live objects of the scene, oldest first.
        public static readonly List<GameObject> objects = new List<GameObject>();

        static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame, fixedSteps;
        internal static bool loading, inFrame;

        // Host-facing: one frame of 1/60 s: the fixed steps due, Update, then coroutines and Invokes.
        public static void Frame()
        {
            frame++;
            inFrame = true;
            // A fixed step of 0.02 s is due while 6 steps fit in 5 frames.
            while (6 * (fixedSteps + 1) <= 5 * frame)
            {
                fixedSteps++;
                Time.time = fixedSteps / 50f;
                Time.deltaTime = 0.02f;
                Broadcast("FixedUpdate");
                Physics.Step(0.02f);
            }

            // Each frame here is exactly 1/60 s of game time, so Time.time after n frames is n/60,
            // whereas Unity measures the elapsed real time.
            Time.time = frame / 60f;
            Time.deltaTime = 1f / 60f;
            Broadcast("Update");

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || !Live(c.owner))
                {
                    c.finished = true;
                    coroutines.Remove(c);
                }
                else if (c.waitingOn is YieldInstruction y ? y.ready : frame > c.frame)
                {
                    Step(c);
                }
            }

            foreach (var i in invokes.ToArray())
            {
                if (!i.behaviour || Time.time >= i.time)
                {
                    invokes.Remove(i);
                    if (Live(i.behaviour))
                    {
                        Send(i.behaviour, i.method);
                    }
                }
            }

            inFrame = false;
            Input.EndFrame();
            SceneManagement.SceneManager.LoadPending();
        }

        internal static bool Live(Component c) => c && c.gameObject.activeInHierarchy;

        // Calls the message by name, public or private, if the behaviour has it.
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = methods[(type, message)] = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.Log("exception: " + e.InnerException);
            }
        }

        // Sends the message to the scripts on one object.
        internal static void SendTo(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Live(behaviour))
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        static void Broadcast(string message)
        {
            // Start comes once, before a behaviour's first FixedUpdate or Update.
            for (int i = 0; i < toStart.Count;)
            {
                MonoBehaviour behaviour = toStart[i];
                if (!behaviour || Live(behaviour))
                {
                    toStart.RemoveAt(i);
                    if (behaviour)
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
                }
                else
                {
                    i++;
                }
            }

            foreach (GameObject o in objects.ToArray())
            {
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (behaviour.started && Live(behaviour))
                    {
                        Send(behaviour, message);
                    }
                }
            }
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            toStart.Add(behaviour);
            if (loading)
            {
                toAwake.Add(behaviour);
            }
            else
            {
                Send(behaviour, "Awake");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }

            // Destroy takes effect at once here: the object compares as destroyed and leaves
            // objects immediately, whereas Unity delays the actual destruction until after the
            // current Update loop.
            obj.destroyed = true;
            if (obj is GameObject o)
            {
                objects.Remove(o);
                o.components.ForEach(c => c.destroyed = true);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        // Runs the body up to its first yield at once.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.finished = true;
                return;
            }

            c.waitingOn = c.routine.Current;
            c.frame = frame;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            coroutines.Where(c => c.owner == owner).ToList().ForEach(c => c.finished = true);
        }

        internal static void Invoke(MonoBehaviour behaviour, string method, float time)
        {
            invokes.Add((behaviour, method, Time.time + time));
        }

        // Destroys the scene's objects but those kept, builds the new one, then wakes it.
        internal static void Load(Action build)
        {
            objects.Where(o => !o.kept).ToList().ForEach(o => Destroy(o));
            loading = true;
            build();
            loading = false;
            toAwake.ToList().ForEach(b => Send(b, "Awake"));
            toAwake.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Host-facing: the build list, and the name of the scene loaded last.
        public static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        public static string sceneName { get; private set; }
        static int pending = -1;

        public static void LoadScene(string sceneName)
        {
            int index = buildList.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.Log("scene " + sceneName + " is missing");
                return;
            }

            LoadScene(index);
        }

        // Within a frame the load waits for the frame's end.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildList.Count)
            {
                Debug.Log("scene " + sceneBuildIndex + " is missing");
                return;
            }

            pending = sceneBuildIndex;
            // Outside a frame, this stub loads the scene at once, so Commands.Start returns with
            // scene 0 built; Unity finishes a LoadScene only on the next frame.
            if (!Engine.inFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }

            var scene = buildList[pending];
            pending = -1;
            sceneName = scene.name;
            Debug.output("scene " + scene.name);
            Engine.Load(scene.build);
        }
    }
}
