using System;

namespace Scan.ExtensionMethods;

public static class ComparableExtensions
{
    /// <summary>
    /// Forces the value into min to max, e.g. 20000 with 100 and 9600 gives 9600.
    /// </summary>
    public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0)
            return min;
        if (value.CompareTo(max) > 0)
            return max;
        return value;
    }
}
