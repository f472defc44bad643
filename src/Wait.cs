using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A replacement for WaitForSeconds
// Saves on memory by reusing WaitForSeconds objects
// Saves on run time by creating a period the first time it is called
public static class Wait
{
    /// <summary>
    /// Keyed by exact float value, so 0.1f and 0.1000001f make separate entries.
    /// </summary>
    static Dictionary<float, WaitForSeconds> waitTimes = new Dictionary<float, WaitForSeconds>(100, new FloatComparer());

    // Give us the desired time
    public static WaitForSeconds Time(float _seconds)
    {
        WaitForSeconds time;

        if (!waitTimes.TryGetValue(_seconds, out time))
        {
            waitTimes.Add(_seconds, time = new WaitForSeconds(_seconds));
        }

        return time;
    }

    // Generic class for Key: Float
    private class FloatComparer : IEqualityComparer<float>
    {
        /// <summary>
        /// Plain equality, which needs no boxing of the float keys.
        /// </summary>
        bool IEqualityComparer<float>.Equals(float x, float y)
        {
            return x == y;
        }

        int IEqualityComparer<float>.GetHashCode(float obj)
        {
            return obj.GetHashCode();
        }
    }
}
