using System;
using UnityEngine;

/// <summary>
/// Small helpers shared across the project.
/// </summary>
public static class GGUtils
{
    /// <summary>
    /// Makes self the singleton instance unless another live one already holds the slot. Returns
    /// true when self is (now) the instance. An earlier instance that has been destroyed, e.g. by a
    /// scene load, counts as none and is replaced. A live earlier instance is kept and false is
    /// returned; self is left alone, so the caller decides what to do (SocketInterface throws).
    /// </summary>
    public static bool SetInstance<T>(ref T instance, T self) where T : UnityEngine.Object
    {
        // Compared as UnityEngine.Object so a destroyed instance reads as null.
        UnityEngine.Object current = instance;
        if (current == null || current == self)
        {
            instance = self;
            return true;
        }
        return false;
    }

    // Writes a message to the log.
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Returns value limited to the range [min, max], e.g. Clamp(10, 1, 8) gives 8.
    /// </summary>
    public static T Clamp<T>(T value, T min, T max) where T : IComparable
    {
        if (value.CompareTo(min) < 0)
            return min;
        if (value.CompareTo(max) > 0)
            return max;
        return value;
    }
}
