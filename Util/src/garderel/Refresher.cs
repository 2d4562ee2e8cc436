/*
 * Tracks elapsed milliseconds against a period. Update reports when one period has passed and
 * carries any extra time over into the next period.
 */
namespace garderel
{
    public struct Refresher
    {
        int m_activeMs;
        int m_passedMs;

        public int GetActiveMs() { return m_activeMs; }

        public int GetPassedMs() { return m_passedMs; }

        public Refresher(int activeMs, int passedMs)
        {
            // Zeroing the struct first allows the constructor to call Reset, because every field
            // must be assigned before a method is called on this.
            this = new Refresher();
            this.Reset(activeMs, passedMs);
        }

        public void Reset(int activeMs, int passedMs = -1)
        {
            this.m_activeMs = activeMs;

            // A negative passedMs, which is the default, keeps the current elapsed time.
            if (passedMs >= 0)
            {
                this.m_passedMs = passedMs;
            }
        }

        public bool Update(int deltaMs)
        {
            // Example with an active period of 100: Update(60) returns false at 60, and a second
            // Update(60) returns true and leaves 20. Starting from 0, Update(250) returns true
            // only once and leaves 150, so the next call fires again.
            this.m_passedMs += deltaMs;

            if (m_passedMs < m_activeMs)
            {
                return false;
            }

            m_passedMs -= m_activeMs;

            return true;
        }
    }
}
