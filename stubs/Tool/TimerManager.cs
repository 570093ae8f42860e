// Replacement for the Tool library's TimerManager, written from what the game calls: delayed
// calls by key over game time, run by a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tool
{
    public static class TimerManager
    {
        private static TimerRunner _runner;

        /// <summary>Calls the action after delay seconds of game time.</summary>
        public static void Invoke(string key, float delay, Action action)
        {
            if (!_runner) _runner = new GameObject("[TimerManager]").AddComponent<TimerRunner>();
            _runner.Pending.Add((key, Time.time + delay, action));
        }

        /// <summary>Cancels every pending call with that key.</summary>
        public static void CancleInvoke(string key)
        {
            if (_runner) _runner.Pending.RemoveAll(p => p.key == key);
        }

        private class TimerRunner : MonoBehaviour
        {
            internal readonly List<(string key, float due, Action action)> Pending = new List<(string, float, Action)>();

            private void Update()
            {
                foreach (var call in Pending.ToArray())
                {
                    if (call.due > Time.time || !Pending.Remove(call)) continue;
                    call.action();
                }
            }
        }
    }
}
