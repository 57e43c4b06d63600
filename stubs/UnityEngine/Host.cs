// Stand-in for the Unity engine's player loop: the Host that drives frames, message dispatch and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by this fixed step, unlike Unity, where a frame's delta
        /// follows the real elapsed time.
        /// </summary>
        public static float FrameStep = 1f / 60f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<(Object target, double time)> s_DelayedDestroys = new List<(Object, double)>();

        // Raised by Reset after every object is forgotten (PlayerPrefs reloads on it).
        public static event Action Resetting;

        internal static List<GameObject> Objects
        {
            get { return s_Objects; }
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_Objects.Remove(go);
        }

        internal static void DestroyLater(Object target, float seconds)
        {
            s_DelayedDestroys.Add((target, Time.s_Time + seconds));
        }

        public static void Frame()
        {
            Time.BeginFrame(FrameStep);
            Application.AnswerAdvertisingIdRequests();
            StartNew();
            while (Time.TakeFixedStep())
            {
                ForEachStarted(mb => mb.Send("FixedUpdate"));
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.EndFixedSteps();
            StartNew();
            ForEachStarted(mb => mb.Send("Update"));
            Coroutines.RunPhase(false);
            ForEachStarted(mb => mb.Send("LateUpdate"));
            foreach (var pending in s_DelayedDestroys.Where(d => d.time <= Time.s_Time).ToList())
            {
                s_DelayedDestroys.Remove(pending);
                Object.Destroy(pending.target);
            }
            Coroutines.RunPhase(true);
        }

        public static void Run(float seconds)
        {
            double until = Time.s_Unscaled + seconds - 1e-6;
            while (Time.s_Unscaled < until)
            {
                Frame();
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.Send("OnApplicationPause", paused);
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_DelayedDestroys.Clear();
            Coroutines.Clear();
            Time.Reset();
            Physics2D.s_SyncedFrame = -1;
            Random.InitState(Random.DefaultSeed);
            Camera.ResetMain();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            RemoteSettings.Reset();
            AndroidJavaClass.Calls.Clear();
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects)
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.m_Components.OfType<MonoBehaviour>());
                }
            }
            return list;
        }

        static void StartNew()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    if (mb.Send("Start") is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        static void ForEachStarted(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started && mb.isActiveAndEnabled)
                {
                    action(mb);
                }
            }
        }
    }

    // Finds a message method by name in the behaviour's own class chain and calls it, logging what it throws.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static object Send(MonoBehaviour target, string message, object[] args)
        {
            Type type = target.GetType();
            if (!s_Cache.TryGetValue((type, message), out MethodInfo method))
            {
                method = Find(type, message, args.Length);
                s_Cache[(type, message)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string message, int argCount)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }
    }

    // Every running coroutine in start order, and how each yielded value is waited for.
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static int s_Phase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            s_All.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static List<Coroutine> Of(MonoBehaviour owner)
        {
            return s_All.Where(c => ReferenceEquals(c.m_Owner, owner) && !c.m_Done).ToList();
        }

        internal static void Clear()
        {
            foreach (Coroutine c in s_All)
            {
                c.Stop();
            }
            s_All.Clear();
            s_Phase = 0;
        }

        // endOfFrame false: after Update (null, int, WaitForSeconds, custom and async waits); true: WaitForEndOfFrame.
        internal static void RunPhase(bool endOfFrame)
        {
            s_Phase++;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (!c.m_Done && (c.m_Waiting is WaitForEndOfFrame) == endOfFrame && IsReady(c))
                {
                    c.m_Waiting = null;
                    Advance(c);
                }
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        static bool IsReady(Coroutine c)
        {
            bool nextFrame = Time.frameCount > c.m_WaitFrame;
            try
            {
                switch (c.m_Waiting)
                {
                    case WaitForEndOfFrame:
                        return s_Phase > c.m_WaitPhase;
                    case Coroutine child:
                        return child.m_Done;
                    case WaitForSeconds:
                        return nextFrame && Time.s_Time >= c.m_WaitUntilTime - 1e-6;
                    case CustomYieldInstruction custom:
                        return nextFrame && !custom.keepWaiting;
                    case AsyncOperation operation:
                        return nextFrame && operation.isDone;
                    default:
                        return nextFrame;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.Stop();
                return false;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object yielded = c.m_Routine.Current;
                if (yielded is IEnumerator nested && yielded is not CustomYieldInstruction)
                {
                    yielded = Start(c.m_Owner, nested);
                }
                if (yielded is Coroutine child && child.m_Done)
                {
                    continue;
                }
                c.m_Waiting = yielded;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitPhase = s_Phase;
                if (yielded is WaitForSeconds wait)
                {
                    c.m_WaitUntilTime = Time.s_Time + wait.m_Seconds;
                }
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            foreach (Coroutine waiter in s_All.ToArray())
            {
                if (!waiter.m_Done && ReferenceEquals(waiter.m_Waiting, c))
                {
                    waiter.m_Waiting = null;
                    Advance(waiter);
                }
            }
        }
    }
}
