// Part of the plug-in stand-ins (no plug-in's own name): runs their deferred answers on the stand-in engine's
// frames, as the real plug-ins answer from their own frame loop, and forgets them when the world is reset.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace StandInPlugins
{
    static class Later
    {
        static readonly List<(float due, Action action)> pending = new List<(float, Action)>();
        static float clock;

        static Later()
        {
            Runtime.onFrame += _ => Tick();
            Runtime.onReset += () => { lock (pending) pending.Clear(); };
        }

        /// <summary>Runs action on the first frame at least seconds of unscaled time from now (0: the next frame).</summary>
        public static void Run(float seconds, Action action)
        {
            lock (pending) pending.Add((clock + seconds, action));
        }

        static void Tick()
        {
            clock += Time.unscaledDeltaTime;
            List<Action> due = new List<Action>();
            lock (pending)
            {
                for (int i = 0; i < pending.Count; i++)
                    if (pending[i].due <= clock + 1e-4f) { due.Add(pending[i].action); pending.RemoveAt(i--); }
            }
            foreach (var action in due) action();
        }
    }
}
