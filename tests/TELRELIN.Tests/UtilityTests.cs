/*
 * Checks the seeded random source, the random helpers on Utility, and how the logger forwards to
 * attached targets. Equal seeds must replay the same twenty values, and a neighbouring seed must
 * differ. The range helpers are sampled many times so that every end shows up. The logger test
 * hooks a collecting target onto the shared FyLogger instance.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Debug.Loggers;
using Xunit;

namespace TELRELIN.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void RandomNumbersReplayFromASeedAndKeepTheirBounds()
        {
            var a = new TELRELIN.Random(123);
            var b = new TELRELIN.Random(123);
            var c = new TELRELIN.Random(124);
            int[] seqA = Enumerable.Range(0, 20).Select(_ => a.Next()).ToArray();
            Assert.Equal(seqA, Enumerable.Range(0, 20).Select(_ => b.Next()).ToArray());
            Assert.NotEqual(seqA, Enumerable.Range(0, 20).Select(_ => c.Next()).ToArray());
            Assert.All(seqA, x => Assert.True(x >= 0));

            // GetRandomInt(min, max) includes both ends; GetRandomInt(n) gives 0 to n - 1.
            var seen = new HashSet<int>(Enumerable.Range(0, 2000).Select(_ => Utility.GetRandomInt(1, 3)));
            Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(x => x));
            Assert.All(Enumerable.Range(0, 200), _ => Assert.InRange(Utility.GetRandomInt(4), 0, 3));

            // Zero weights are never picked; with no weight at all the index is past the end.
            Assert.All(Enumerable.Range(0, 200), _ => Assert.Equal(1, Utility.CumulativeDistribution(new[] { 0, 5, 0 })));
            Assert.Equal(2, Utility.CumulativeDistribution(new[] { 0, 0 }));
        }

        class Collect : ILogTarget
        {
            public List<(Priority, string)> Lines = new List<(Priority, string)>();
            public void Log(Priority priority, string msg) { Lines.Add((priority, msg)); }
        }

        [Fact]
        public void LoggerWritesErrorsToAttachedTargets()
        {
            var target = new Collect();
            FyLogger.Instance.AttachTarget(target);
            FyLogger.Instance.Error("box {0}", 7);
            // A message given no arguments is kept as written, so its braces are not read as
            // format holes.
            FyLogger.Instance.Error("raw {text}");
            Assert.Equal(new[] { (Priority.Error, "box 7"), (Priority.Error, "raw {text}") }, target.Lines);
        }
    }
}
