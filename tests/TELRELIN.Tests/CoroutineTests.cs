/*
 * Checks a CoroutineManager by starting iterator routines and calling Execute by hand, one round
 * per call. Each test then reads the order of a shared log and whether a handle is still held. One
 * test nests routines by yielding an IEnumerator. The other has a routine stop another routine
 * that was started after it in the same round.
 */
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Coroutine;
using Xunit;

namespace TELRELIN.Tests
{
    public class CoroutineTests
    {
        static IEnumerator Outer(List<string> log)
        {
            log.Add("outer start");
            yield return Inner(log, "a");
            log.Add("outer middle");
            yield return Inner(log, "b");
            log.Add("outer end");
        }

        static IEnumerator Inner(List<string> log, string name)
        {
            log.Add(name + "1");
            yield return null;
            log.Add(name + "2");
        }

        [Fact]
        public void ManagerStepsNestedCoroutinesToTheirEnd()
        {
            var log = new List<string>();
            var manager = new CoroutineManager();
            uint handle = manager.StartCoroutine(Outer(log));

            int steps = 0;
            // The cap of 100 ends the loop if the manager never drains, so the assertions fail
            // instead of the test hanging.
            while (manager.GetCoroutineCount() > 0 && steps < 100)
            {
                manager.Execute();
                steps++;
            }

            Assert.Equal(new[] { "outer start", "a1", "a2", "outer middle", "b1", "b2", "outer end" }, log);
            Assert.False(manager.HaveCoroutine(handle));
            // Each step advances only the innermost routine: 3 steps for Outer, 2 for each Inner.
            Assert.Equal(7, steps);
        }

        static IEnumerator Stop(CoroutineManager manager, uint[] handle)
        {
            manager.StopCoroutine(handle[0]);
            yield break;
        }

        [Fact]
        public void ACoroutineStoppedEarlierInTheRoundTakesNoStep()
        {
            var log = new List<string>();
            var manager = new CoroutineManager();
            // A one-slot array lets Stop read the second routine's handle, which is known only
            // after Stop itself has been started.
            var handle = new uint[1];
            manager.StartCoroutine(Stop(manager, handle));
            handle[0] = manager.StartCoroutine(Inner(log, "a"));

            manager.Execute();

            Assert.Empty(log);
            Assert.False(manager.HaveCoroutine(handle[0]));
        }
    }
}
