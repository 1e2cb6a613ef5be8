// Stand-in for UnityEngine.Coroutine (Unity engine): a running IEnumerator with nested routines and waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        double resumeAt;
        int resumeFrame;
        Coroutine waitFor;
        List<Coroutine> waiters;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => !done && Time.frameCount >= resumeFrame && Time.timeD + 1e-6 >= resumeAt && (waitFor == null || waitFor.done);

        internal void Stop() => done = true;

        void Finish()
        {
            done = true;
            if (waiters == null) return;
            foreach (var w in waiters)
                if (!w.done && w.waitFor == this && w.owner && w.owner.gameObject.activeInHierarchy) w.Step();
        }

        internal void Step()
        {
            waitFor = null;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Callbacks.Log(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeAt = Time.timeD + w.seconds; return;
                    case Coroutine c: waitFor = c; (c.waiters ??= new List<Coroutine>()).Add(this); return;
                    // A yielded value that matches none of the cases, null included, resumes on
                    // the next frame here, whereas in Unity, WaitForEndOfFrame and
                    // WaitForFixedUpdate resume at their own points in the loop.
                    default: resumeAt = 0; return;
                }
            }
        }
    }
}
