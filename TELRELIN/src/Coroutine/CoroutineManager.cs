using System.Collections;
using System.Collections.Generic;

namespace TELRELIN.Coroutine
{
    /// <summary>
    /// Manager of coroutine.
    /// </summary>
    public class CoroutineManager
    {
        /// <summary>
        /// Start a coroutine
        /// </summary>
        public uint StartCoroutine(IEnumerator entryPoint)
        {
            // Handle 0 means "no coroutine" for CurrentCoroutine and StopCurrentCoroutine, so it
            // is skipped when the counter wraps around.
            if (m_uHandle == 0) ++m_uHandle;
            m_Dict.Add(m_uHandle, new Coroutine(entryPoint));
            // The counter is static, so handles are unique across all managers until it wraps.
            return m_uHandle++;
        }

        /// <summary>
        /// Stop a coroutine.
        /// </summary>
        public void StopCoroutine(uint handle)
        {
            m_Dict.Remove(handle);
        }

        /// <summary>
        /// Stope the current coroutine.
        /// </summary>
        public void StopCurrentCoroutine()
        {
            if (m_uCurrentCoroutine != 0)
                StopCoroutine(m_uCurrentCoroutine);
        }

        /// <summary>
        /// Check if the handle belongs to an valid coroutine.
        /// </summary>
        public bool HaveCoroutine(uint handle)
        {
            return m_Dict.TryGetValue(handle, out _);
        }

        /// <summary>
        /// Counts registered coroutines, including ones that will finish on their next round.
        /// </summary>
        public int GetCoroutineCount()
        {
            return m_Dict.Count;
        }

        public uint GetCoroutineFrameCount(uint handle)
        {
            if (m_Dict.TryGetValue(handle, out var coroutine))
                return coroutine.m_uFrameCount;
            // uint.MaxValue marks an unknown or finished handle, since a real frame count starts
            // at 1.
            return uint.MaxValue;
        }

        /// <summary>
        /// Returns the handle of the current executing coroutine, 0 if not in a coroutine.
        /// </summary>
        public uint CurrentCoroutine => m_uCurrentCoroutine;

        /// <summary>
        /// Execute a round for each existing coroutine.
        /// </summary>
        public void Execute()
        {
            // Iterates over a snapshot, so coroutines started, stopped or finished during this
            // round do not break enumeration; ones started now first run next round.
            using (var enumerator = new SortedDictionary<uint, Coroutine>(m_Dict).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var kv = enumerator.Current;
                    if (!m_Dict.ContainsKey(kv.Key))
                        continue;

                    // Set before each step so code inside the coroutine can stop itself through
                    // StopCurrentCoroutine.
                    m_uCurrentCoroutine = kv.Key;
                    // A coroutine stopped by another one earlier in this round is skipped here,
                    // even though it is still in the snapshot.
                    if (!kv.Value.Execute())
                        m_Dict.Remove(kv.Key);
                }
            }
            m_uCurrentCoroutine = 0;
        }

        /// <summary>
        /// All existing coroutines.
        /// </summary>
        private SortedDictionary<uint, Coroutine> m_Dict = new SortedDictionary<uint, Coroutine>();

        /// <summary>
        /// The handle of the current executing coroutine.
        /// </summary>
        private uint m_uCurrentCoroutine = 0;

        private static uint m_uHandle = 1;

        /// <summary>
        /// Runs one step per Execute. A yielded IEnumerator is entered on the next step, and when
        /// it ends its caller resumes on the step after, so each nesting level costs a step.
        /// </summary>
        protected class Coroutine
        {
            public Coroutine(IEnumerator entryPoint)
            {
                currentRoutine = entryPoint;
                m_uFrameCount = 0;
            }

            public bool Execute()
            {
                ++m_uFrameCount;
                if (currentRoutine.MoveNext())
                {
                    // Only IEnumerator yields are nested; any other yielded value, including null,
                    // just waits one round.
                    if (currentRoutine.Current is IEnumerator nested)
                    {
                        stackFrame.Push(currentRoutine);
                        currentRoutine = nested;
                    }
                }
                else
                {
                    // When a nested routine ends, the caller resumes without advancing in this
                    // step.
                    if (stackFrame.Count > 0)
                        currentRoutine = stackFrame.Pop();
                    else
                        return false;
                }
                return true;
            }

            private readonly Stack<IEnumerator> stackFrame = new Stack<IEnumerator>();

            private IEnumerator currentRoutine;

            public uint m_uFrameCount { get; private set; }
        }
    }
}
