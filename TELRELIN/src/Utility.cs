using System;
using System.Text;

namespace TELRELIN
{
    /// <summary>
    /// Shared helpers: random numbers, time-based ids, and small math.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Which server the client talks to; the _CONNECTION_ row with id (uint)value gives its
        /// address.
        /// </summary>
        public enum ServerType
        {
            DEVELOP = 0,
            Test,
            Alpha,
            Beta,
            Production,
            Review,
            OMPV,
            ServerType_Build,
            ServerType_Release,
            ServerType_AutoBuild,
            ServerType_QTestBuild,
            ServerType_Benchmark,
            ServerType_Regression,
            STORYV2IOS,
            STORYV2GOOGLE,
            STORYV2GOOGLE_TW,
            STORYV2GOOGLE_JP,
            STORYV2GOOGLE_US,
            STORYV2ASIAIOS,
            STORYV2ASIAGOOGLE_TW,
            TEST_SERVER,
            DEVELOPE_SERVER,
            PRIVILIX_TEST_SERVER,
            PRIVILIX_TEST_SERVER2,
            GAME_EXIT_SERVER,
            DS_TEST_SERVER,
            EVTANIX_SERVICE_SERVER,
            EVTANIX_TEST_SERVER,
            YX_SERVER,
            YX_TEST_SERVER,
        }

        static Random m_Random = new Random(Environment.TickCount);

        /// <summary>
        /// Reseeds the shared generator from the clock.
        /// </summary>
        public static void Initialize()
        {
            m_Random = new Random(Environment.TickCount);
        }

        public static int GetRandomInt()
        {
            return m_Random.Next();
        }

        /// <summary>
        /// 0 to max - 1; 0 when max is 0 or less.
        /// </summary>
        public static int GetRandomInt(int max)
        {
            if (max <= 0)
                return 0;
            return (int)(m_Random.NextDouble() * max);
        }

        /// <summary>
        /// min to max, both included: (1, 6) can give 6.
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            return min + GetRandomInt(max - min + 1);
        }

        public static float GetRandomFloat(float min, float max)
        {
            return GetRandomFloat(m_Random, min, max);
        }

        /// <summary>
        /// From min up to max, drawn from the given generator (the battle's seeded one).
        /// </summary>
        public static float GetRandomFloat(Random random, float min, float max)
        {
            return min + (float)(random.NextDouble() * (max - min));
        }

        /// <summary>
        /// Index picked with probability proportional to its weight. When no weight is above 0
        /// it returns weights.Length, which is past the end.
        /// </summary>
        public static int CumulativeDistribution(int[] weights)
        {
            int total = 0;
            foreach (int weight in weights)
                if (weight > 0)
                    total += weight;
            int roll = GetRandomInt(total);
            for (int i = 0; i < weights.Length; i++)
            {
                if (weights[i] <= 0)
                    continue;
                if (roll < weights[i])
                    return i;
                roll -= weights[i];
            }
            return weights.Length;
        }

        /// <summary>
        /// An id taken from the clock in 100 ns ticks; two calls close together may give the
        /// same value.
        /// </summary>
        public static long BigTime()
        {
            return DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long Time()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Lower-case hex of the MD5 of data.
        /// </summary>
        public static string MD5(byte[] data)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(data);
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }

        /// <summary>
        /// Distance between (x1, y1) and (x2, y2).
        /// </summary>
        public static float lineSpace(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
