// The Unity engine stand-in's own frame loop (not a Unity class): the player and the tests run frames
// with it. It holds the live objects, coroutines, invokes and pending destroys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // False while the scene is being set up, true from the first frame on.
        internal static bool started;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> Invokes = new List<PendingInvoke>();
        private static readonly List<(Object obj, double due)> Destroys = new List<(Object, double)>();

        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        // One frame: the clock moves on, then Start (for new components), trigger messages, Update, invokes, coroutines,
        // LateUpdate, OnPostRender on the cameras' objects, and last the destroys asked for during the frame.
        public static void Frame()
        {
            started = true;
            Time.Advance();
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.started && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled)
                {
                    LifeCycle.SendStart(mb);
                }
            }
            Physics.SendTriggers();
            // Unity also sends FixedUpdate on its fixed time step and OnGUI each frame; this loop
            // sends neither.
            SendToAll("Update");
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                else if (c.IsReady())
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            SendToAll("LateUpdate");
            // The cameras render: the scripts on a camera's object get OnPostRender.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && !mb.destroyed && LifeCycle.Has(mb, "OnPostRender") && mb.isActiveAndEnabled
                    && mb.gameObject.FindComponent(typeof(Camera)) is Camera camera && camera.enabled)
                {
                    LifeCycle.Send(mb, "OnPostRender");
                }
            }
            RunDestroys();
        }

        // The app goes to the background (true) or comes back (false): the active behaviours get
        // OnApplicationPause.
        public static void ApplicationPause(bool paused)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    System.Reflection.MethodInfo m = c.GetType().GetMethod("OnApplicationPause",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                        null, new[] { typeof(bool) }, null);
                    m?.Invoke(mb, new object[] { paused });
                }
            }
        }

        // Runs frames until done() holds or maxFrames have run; returns done().
        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Frame();
            }
            return done();
        }

        // Destroys every object and clears the clock, coroutines, invokes, pending destroys and log
        // listeners, for a fresh run of the scene.
        public static void Reset()
        {
            Destroys.Clear();
            for (int pass = 0; pass < 3 && gameObjects.Count > 0; pass++)
            {
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (go.transform.parentTransform == null)
                    {
                        LifeCycle.DestroyNow(go);
                    }
                }
            }
            foreach (GameObject go in gameObjects)
            {
                go.destroyed = true;
            }
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            Time.Reset();
            Input.Reset();
            Application.ForgetLogListeners();
            started = false;
        }

        private static void SendToAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.started && !mb.destroyed && LifeCycle.Has(mb, message) && mb.isActiveAndEnabled)
                {
                    LifeCycle.Send(mb, message);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (Object.IsAlive(obj))
            {
                Destroys.Add((obj, delay > 0f ? Time.now + delay : double.MinValue));
            }
        }

        private static void RunDestroys()
        {
            foreach (var pending in Destroys.ToArray())
            {
                if (pending.due <= Time.now + Time.Slack)
                {
                    Destroys.Remove(pending);
                    LifeCycle.DestroyNow(pending.obj);
                }
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (which(c))
                {
                    c.done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            Invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.now + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke i in Invokes.ToArray())
            {
                if (i.due > Time.now + Time.Slack || !Invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat > 0f)
                {
                    i.due += i.repeat;
                }
                else
                {
                    Invokes.Remove(i);
                }
                if (Object.IsAlive(i.owner))
                {
                    LifeCycle.Send(i.owner, i.method);
                }
            }
        }
    }
}
