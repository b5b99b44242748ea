namespace TELRELIN
{
    /// <summary>
    /// Small seedable generator (xorshift32), so that a battle replays from its seed: the same
    /// seed always gives the same sequence, on every platform.
    /// </summary>
    public class Random
    {
        uint m_State;

        public Random(int seed)
        {
            // xorshift never leaves state 0, so 0 is mapped to a fixed non-zero state.
            m_State = (uint)seed ^ 0x9E3779B9u;
            if (m_State == 0)
                m_State = 0x9E3779B9u;
        }

        uint NextUInt()
        {
            uint x = m_State;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            m_State = x;
            return x;
        }

        /// <summary>
        /// A non-negative int.
        /// </summary>
        public int Next()
        {
            return (int)(NextUInt() >> 1);
        }

        /// <summary>
        /// 0 or more and below 1.
        /// </summary>
        public double NextDouble()
        {
            return NextUInt() / 4294967296.0;
        }
    }
}
