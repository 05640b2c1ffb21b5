// Stands in for Unity: the engine's player loop (scene loading, Awake/Start/Update, coroutines,
// audio time, end-of-frame Destroy and scene change). Not Unity's API: the host (example/) calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // how each scene is built: the host creates its objects and sets their fields
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static string pending;
        static bool live;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Load(string name)
        {
            if (!scenes.ContainsKey(name))
                throw new ArgumentException("no scene named " + name);
            live = false;
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            pending = null;
            scene = name;
            scenes[name]();
            live = true;
            Wake();
            Starts();
        }

        // Awake, in creation order, for each behaviour whose object is active and not yet awake
        internal static void Wake()
        {
            for (int i = 0; live && i < objects.Count; i++)
            {
                if (!objects[i].activeInHierarchy)
                    continue;
                foreach (var b in objects[i].components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.awoken)
                        continue;
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        // one frame: Start, input (what the EventSystem sends), Update, coroutines, audio, then the frame's end
        public static void Frame(float step, Action input = null)
        {
            Time.deltaTime = step * Time.timeScale;
            var running = routines.ToArray();
            Starts();
            input?.Invoke();
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            foreach (var r in running)
            {
                if (!routines.Contains(r))
                    continue;
                if (!r.owner.gameObject.activeInHierarchy || r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 0 && !r.Step())
                    routines.Remove(r);
            }
            foreach (var a in Find<AudioSource>())
                a.Advance(Time.deltaTime);
            Input.keyDown = null;
            Input.mouseDown = Input.mouseUp = false;
            foreach (var g in doomed.ToArray())
                g.Remove();
            doomed.Clear();
            if (pending != null)
                Load(pending);
        }

        // active components of a type, in creation order
        public static IEnumerable<T> Find<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.Prepend(o.transform)).OfType<T>().ToArray();
        }

        // Start before the first Update
        static void Starts()
        {
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            return Find<MonoBehaviour>().Where(b => b.awoken).ToArray();
        }

        static void Call(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                m?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator body;
        public float wait;

        // runs to the next yield; WaitForSeconds counts scaled time, anything else waits a frame
        public bool Step()
        {
            if (!body.MoveNext())
                return false;
            wait = body.Current is WaitForSeconds w ? w.seconds : 0;
            return true;
        }
    }
}
