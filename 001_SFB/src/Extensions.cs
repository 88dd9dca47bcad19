/*
 * Static extension helpers used across the program: component edits on Vector2 and Vector3, float
 * and int conversions, list and queue helpers, a recursive child search on a Transform, and
 * bookkeeping over lists of SrtUnit subtitle entries (renumbering, detecting recorded times,
 * finding the latest end). None of the methods call one another or keep state. The SrtUnit helpers
 * read and write that type's StartTime, EndTime, Order and IsNormal members.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Extensions
{

    /// <summary>
    /// A null argument keeps the original component, so v.With(y: 0) on (1, 2, 3) gives (1, 0, 3).
    /// </summary>
    public static Vector3 With(this Vector3 original, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? original.x, y ?? original.y, z ?? original.z);
    }

    public static Vector2 With2(this Vector2 original, float? x = null, float? y = null)
    {
        return new Vector2(x ?? original.x, y ?? original.y);
    }

    public static Vector3 DirectionTo(this Vector3 originalVec, Vector3 targetVec)
    {
        // Gives a unit vector from the receiver toward the target. For equal points, normalized
        // yields the zero vector.
        Vector3 direction = (targetVec - originalVec).normalized;
        return direction;
    }

    public static Vector3 FlatTo(this Vector3 original, float y)
    {
        return new Vector3(original.x, y, original.z);
    }

    public static Vector2 Flat(this Vector3 original)
    {
        return new Vector2(original.x, original.y);
    }

    public static float To2(this float original)
    {
        // The value is rounded as a double using Math.Round's default to-even midpoint rule, so
        // 1.236 gives 1.24.
        return ((float)System.Math.Round(original, 2));
    }

    public static float ToPercentage(this int original)
    {
        // Treats the int as a percent: 50 gives 0.5.
        return ((float)original / 100);
    }

    public static float ToPercentage(this int original, int Whole)
    {
        // This is float division, so a Whole of 0 gives infinity or NaN instead of throwing. For
        // example, 3 of 4 gives 0.75.
        return ((float)original / Whole);
    }

    /// <summary>
    /// The bool is passed by reference, so the caller's variable is inverted.
    /// </summary>
    public static void Reverse(this ref bool original)
    {
        original = !original;
    }

    public static T Random<T>(this System.Collections.Generic.List<T> originalList)
    {
        // The int overload of Random.Range excludes its maximum, so every index can be picked. An
        // empty list makes the indexer throw.
        return originalList[UnityEngine.Random.Range(0, originalList.Count)];
    }

    /// <summary>
    /// Rotates the queue: [a, b, c] returns a and leaves [b, c, a]. An empty queue throws.
    /// </summary>
    public static T LoopResult<T>(this System.Collections.Generic.Queue<T> originalQueue)
    {
        T returnResult = originalQueue.Dequeue();
        originalQueue.Enqueue(returnResult);
        return returnResult;
    }

    public static float Abs(this float originalFloat)
    {
        return Mathf.Abs(originalFloat);
    }

    public static int Abs(this int originalInt)
    {
        return Mathf.Abs(originalInt);
    }

    public static int ToInt(this float originalFloat)
    {
        // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        return (int)originalFloat;
    }

    /// <summary>
    /// Searches depth-first: each child is tested by name before its own subtree, and the first
    /// match ends the search. A matching child without a T component returns default(T) instead of
    /// continuing. The parent itself is never tested.
    /// </summary>
    public static T FindByName<T>(this Transform parent, string name)
    {
        T result = default(T);
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name.Equals(name))
            {
                result = parent.GetChild(i).GetComponent<T>();
                break;
            }
            result = FindByName<T>(parent.GetChild(i), name);
            if (result != null)
                break;
        }


        return result;
    }

    /// <summary>
    /// Only the space character counts: "" gives false, "   " gives true, and a tab or " a" gives
    /// false.
    /// </summary>
    public static bool IsWhiteSpace(this string str)
    {
        if (str.Length == 0)
            return false;

        Boolean b = true;

        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] != ' ') {
                b = false;
                break;
            }
        }

        return b;
    }

    /// <summary>
    /// Sorts with SrtUnit's own ordering, then numbers the entries from 1 in that order. Entries
    /// whose IsNormal is false get an end 0.051 s after their start, so a start of 2.0 gives an end
    /// of 2.051.
    /// </summary>
    public static void SortAndResetOrders(this System.Collections.Generic.List<SrtUnit> srtUnits) {
        srtUnits.Sort();
        for (int i = 0; i < srtUnits.Count; i++) {
            srtUnits[i].Order = (i + 1);
            if (!srtUnits[i].IsNormal) {
                srtUnits[i].EndTime = srtUnits[i].StartTime + 0.051f;
            }
        }
    }

    /// <summary>
    /// Shuffles in place with Fisher–Yates. Each call creates a new System.Random.
    /// </summary>
    public static void Shuffle<T>(this System.Collections.Generic.IList<T> list)
    {
        System.Random rng = new System.Random();
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static System.Collections.Generic.List<T> ToList<T>(this T[] arr) {
        System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
        for (int i = 0; i < arr.Length; i++) {
            list.Add(arr[i]);
        }
        return list;
    }

    /// <summary>
    /// Returns true once any entry has a non-zero start or end. An empty list, or one with all-zero
    /// timings, gives false.
    /// </summary>
    public static Boolean HasRecord(this System.Collections.Generic.List<SrtUnit> list) {
        Boolean b = false;
        for (int i = 0; i < list.Count; i++) {
            if (list[i].StartTime != 0 || list[i].EndTime != 0) {
                b = true;
                break;
            }
        }

        return b;
    }

    /// <summary>
    /// Returns the largest EndTime, starting from 0, so an empty list or one with only negative end
    /// times gives 0.
    /// </summary>
    public static float LatestTime(this System.Collections.Generic.List<SrtUnit> list) {

        float f = 0;
        for (int i = 0; i < list.Count; i++) {
            if (list[i].EndTime > f) {
                f = list[i].EndTime;
            }
        }
        return f;
    }

    /// <summary>
    /// Maps a rate from 0–1 onto min–max without clamping; note that max comes first. A rate of
    /// 0.25 with max 10 and min 2 gives 2 + 8 × 0.25 = 4.
    /// </summary>
    public static float FindRateValInRange(this float rate, float max, float min) {
        float diff = max - min;
        return min + diff * rate;
    }


}
