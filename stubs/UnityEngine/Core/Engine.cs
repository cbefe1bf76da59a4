// Stand-in for the Unity engine: the player loop's control entry for tests and tools (not part of Unity's API).
using System;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>Frames run since the last Reset.</summary>
        public static int FrameCount { get; private set; }

        /// <summary>When true, an exception thrown inside a message or coroutine is rethrown instead of logged.</summary>
        public static bool ThrowOnError { get; set; }

        /// <summary>Raised by Reset, so other stand-ins can clear their static state.</summary>
        public static event Action OnReset;

        /// <summary>True once the application has quit: no frame runs until Reset (the next start).</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, destroys, scene loads; then the quit, if the game asked for it.</summary>
        public static void Step()
        {
            if (HasQuit)
            {
                return;
            }
            FrameCount++;
            Time.Advance();
            Run(0);
            if (Time.timeScale > 0f)
            {
                Run(1);
                Coroutines.Tick(Coroutines.Point.Fixed);
            }
            Run(2);
            Coroutines.Tick(Coroutines.Point.Update);
            Invokes.Tick();
            Run(3);
            Coroutines.Tick(Coroutines.Point.EndOfFrame);
            World.ProcessDestroys();
            SceneManager.ProcessPending();
            if (Application.quitRequested)
            {
                Quit();
            }
        }

        /// <summary>The application's quit: OnApplicationQuit to every component, every object destroyed (OnDisable, OnDestroy), PlayerPrefs saved.</summary>
        public static void Quit()
        {
            if (HasQuit)
            {
                return;
            }
            HasQuit = true;
            foreach (Component c in World.components.ToArray())
            {
                var m = Messages.Find(c.GetType(), "OnApplicationQuit", 0);
                if (m != null && !c.m_Destroyed && c is MonoBehaviour)
                {
                    Messages.Invoke(c, m, null);
                }
            }
            World.Reset();
            PlayerPrefs.Save();
        }

        static void Run(int message)
        {
            foreach (Component c in World.components.ToArray())
            {
                if (!c.m_EnabledCalled || c.m_Destroyed)
                {
                    continue;
                }
                var methods = Messages.LoopMethods(c.GetType());
                if (!c.m_Started)
                {
                    c.m_Started = true;
                    if (methods[0] != null)
                    {
                        Messages.Invoke(c, methods[0], null);
                    }
                }
                if (message > 0 && methods[message] != null && c.m_EnabledCalled && !c.m_Destroyed)
                {
                    Messages.Invoke(c, methods[message], null);
                }
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !HasQuit; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until at least s seconds of unscaled time have passed.</summary>
        public static void RunSeconds(float s)
        {
            RunFrames((int)Math.Ceiling(s / Time.unscaledDeltaTime - 1e-3));
        }

        /// <summary>Runs frames until cond() is true (checked before each frame); false if maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++)
            {
                if (cond())
                {
                    return true;
                }
                Step();
            }
            return cond();
        }

        /// <summary>Destroys every object (kept ones and Resources templates included), clears coroutines and invokes, resets time and scenes.</summary>
        public static void Reset()
        {
            bool rethrow = ThrowOnError;
            ThrowOnError = false;
            try
            {
                World.Reset();
            }
            finally
            {
                ThrowOnError = rethrow;
            }
            Coroutines.Reset();
            Invokes.list.Clear();
            Resources.Reset();
            SceneManager.Reset();
            Time.Reset();
            FrameCount = 0;
            HasQuit = false;
            OnReset?.Invoke();
        }

        /// <summary>Logs an exception from game code to Console.Error, or rethrows it when ThrowOnError is set.</summary>
        public static void Report(Exception e)
        {
            if (ThrowOnError)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            Console.Error.WriteLine(e);
        }
    }
}
