// Stands in for Unity's engine: coroutines. StartCoroutine runs to the first yield at once; then `yield return null`
// resumes after Update of the next frame, WaitForSeconds after that much scaled time, WaitForEndOfFrame at the end of
// the frame, and a nested IEnumerator or Coroutine is waited for. They stop when their object is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Running, NextFrame, Seconds, EndOfFrame, Routine }

        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal int yieldFrame;
        internal double resumeTime;
        internal Coroutine waitingFor;
        internal bool done;

        internal Coroutine() { }
    }

    internal static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_GameObject.live || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.wait = Coroutine.Wait.Running;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other.done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    co.waitingFor = other;
                    return;
                }
                co.yieldFrame = Time.frameCount;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeTime = Time.m_Time + seconds.m_Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                }
                else
                {
                    co.wait = Coroutine.Wait.NextFrame;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (waiting.wait == Coroutine.Wait.Routine && waiting.waitingFor == co && !waiting.done)
                {
                    waiting.waitingFor = null;
                    Advance(waiting);
                }
            }
        }

        // After Update: the coroutines waiting for the next frame or for their seconds to pass.
        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || Time.frameCount <= co.yieldFrame) continue;
                if (co.wait == Coroutine.Wait.NextFrame || (co.wait == Coroutine.Wait.Seconds && Time.m_Time >= co.resumeTime)) Advance(co);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!ReferenceEquals(co.owner, owner)) continue;
                co.done = true;
                coroutines.Remove(co);
            }
        }
    }
}
