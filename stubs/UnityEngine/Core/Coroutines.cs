// Stand-in for the Unity engine: coroutines and yield instructions, resumed by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_YieldFrame;
        internal int m_YieldTick;
        internal float m_ResumeTime;
        internal bool m_Done;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this stub has no completed event, allowSceneActivation or
    /// priority; only isDone and progress exist.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone
        {
            get { return m_Done; }
        }

        /// <summary>
        /// Progress jumps from 0 straight to 1 when done in this stub, whereas Unity reports
        /// partial values while the operation runs.
        /// </summary>
        public float progress
        {
            get { return m_Done ? 1f : 0f; }
        }
    }

    /// <summary>Base of yielded objects that wait while keepWaiting is true (checked once a frame after Update).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;

        public WaitForSecondsRealtime(float time)
        {
            m_Until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_Until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_Predicate(); }
        }
    }

    internal static class Coroutines
    {
        internal enum Point { Fixed, Update, EndOfFrame }

        internal static readonly List<Coroutine> running = new List<Coroutine>();
        static int tick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.m_Live || !owner.m_GameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_Method = method };
            co.m_Stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    Finish(co);
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Finish(co);
                    Engine.Report(e);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && other.m_Done)
                {
                    continue;
                }
                co.m_Wait = y;
                co.m_YieldFrame = Engine.FrameCount;
                co.m_YieldTick = tick;
                if (y is WaitForSeconds w)
                {
                    co.m_ResumeTime = Time.time + w.m_Seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co, Point point)
        {
            object w = co.m_Wait;
            if (w is WaitForFixedUpdate)
            {
                return point == Point.Fixed && co.m_YieldTick < tick;
            }
            if (w is WaitForEndOfFrame)
            {
                return point == Point.EndOfFrame && co.m_YieldTick < tick;
            }
            if (point != Point.Update || co.m_YieldFrame >= Engine.FrameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.m_ResumeTime;
            }
            if (w is Coroutine other)
            {
                return other.m_Done;
            }
            // Any yielded object with a bool isDone property is waited on here until it turns
            // true; Unity waits this way only for AsyncOperation and resumes after one frame for
            // other objects.
            if (w != null && w.GetType().GetProperty("isDone")?.GetValue(w) is bool done)
            {
                return done;
            }
            return true;
        }

        internal static void Tick(Point point)
        {
            tick++;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    Finish(co);
                }
                else if (Ready(co, point))
                {
                    Advance(co);
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.m_Owner == (object)owner && match(co))
                {
                    Finish(co);
                }
            }
        }

        internal static void Reset()
        {
            running.Clear();
        }
    }
}
