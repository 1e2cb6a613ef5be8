/*
 * Static helpers for easing curves, random picks from enums and lists, and debug logging of lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Helper
{
    /// <summary>
    /// Sine ease-in-out that maps 0, 0.5 and 1 to 0, 0.5 and 1.
    /// </summary>
    public static float CubicBezier(float x)
    {
        return -(Mathf.Cos(Mathf.PI * x) - 1) / 2;
    }

    /// <summary>
    /// For example, x 0.5 with power 3 gives 1 - 0.125 = 0.875.
    /// </summary>
    public static float EaseOutPow(float x, int powValue)
    {
        return 1 - Mathf.Pow(1-x, powValue);
    }

    public static void UnityDebugOfEnumList<T>(List<T> list, string sign="")
    {
        Debug.Log(sign + ": " + GetStringFromEnumList<T>(list));
    }

    public static void UnityDebugOfListOfSimpleObjects<T>(List<T> list, string sign = "")
    {
        Debug.Log(sign + ": " + string.Join(", ", list.Select(i => i.ToString())));
    }

    /// <summary>
    /// Returns an index from 0 to the value count minus one, because the integer Random.Range
    /// excludes its upper bound.
    /// </summary>
    public static int GetRandomEnumIndex<T>()
    {
        return UnityEngine.Random.Range(0, System.Enum.GetValues(typeof(T)).Length);
    }

    /// <summary>
    /// An empty list makes this throw, because Range(0, 0) returns 0.
    /// </summary>
    public static T GetRandomElementFromList<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }


    private static string GetStringFromEnumList<T>(List<T> list)
    {
        if (list.Count > 0)
            return string.Join(", ", list.Select(i => System.Enum.GetName(typeof(T), i)));

        return "";
    }
}
