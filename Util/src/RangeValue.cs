/*
 * Holds a current and maximum integer, formats them as "current/max" or "current-max", and gives
 * their ratio as a float.
 */
using System.Text;

public struct RangeValue {
    public int current;
    public int max;

    public RangeValue(int cur, int max) {
        current = cur;
        this.max = max;
    }

    public string ToStyle1() {
        return new StringBuilder().Append(current).Append('/').Append(max).ToString();
    }

    public string ToStyle2() {
        return new StringBuilder().Append(current).Append('-').Append(max).ToString();
    }

    public float Percent() {
        // Multiplying by 1f forces float division, e.g. 3 and 4 give 0.75 rather than 0.
        return current * 1f / max;
    }
}
