/*
 * Small list and array helpers built on Unity's random generator. Unity's integer Random.Range
 * excludes its max, and the float version includes both ends. The helpers below are written around
 * that rule.
 */
using System;
using System.Collections.Generic;

public static class CollectionUtil
{
    public static int getIndexOfInArray<T>(this T[] arr, T item)
    {
        // Returns -1 when the item is absent.
        return Array.IndexOf(arr, item);
    }

    public static T getRandomItem<T>(params T[] arr)
    {
        // The integer Range excludes its max, so every index from 0 to Length-1 can be picked.
        return arr[UnityEngine.Random.Range(0, arr.Length)];
    }

    public static T getRandomItem<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    //rate/total的概率命中
    public static bool hitInRandom(int rate, int total)
    {
        // The draw is 0..total-1. With rate 3 and total 10, it hits on 0, 1 or 2, which is 3 in
        // 10.
        return UnityEngine.Random.Range(0, total) < rate;
    }

    //rate为0到1的概率
    public static bool hitInRandom(float rate)
    {
        return UnityEngine.Random.value < rate;
    }

    //包含min和max
    public static int randomRange(int min, int max)
    {
        // Adds 1 because the integer Range excludes max. For example, (1, 6) gives 1 to 6.
        return UnityEngine.Random.Range(min, max + 1);
    }

    public static float randomRange(float min, float max)
    {
        // Unity's float Range includes max, so no adjustment is needed.
        return UnityEngine.Random.Range(min, max);
    }

    //冒泡排序(稳定)
    public static void PaoSort<T>(IList<T> list, Comparison<T> compare)
    {
        // Each pass moves the largest of list[0..i] to i. Items only swap when compare is greater
        // than 0, so equal items keep their order.
        for (int i = list.Count - 1; i > 0; i--)
        {
            for (int j = 0; j < i; j++)
            {
                if (compare(list[j], list[j + 1]) > 0)
                {
                    T tmp = list[j];
                    list[j] = list[j + 1];
                    list[j + 1] = tmp;
                }
            }
        }
    }

    public static List<T> cloneList<T>(List<T> list)
    {
        // Shallow copy: the elements themselves are shared.
        return new List<T>(list);
    }

    public static T[] cloneArr<T>(T[] arr)
    {
        return (T[])arr.Clone();
    }

    //补足或截去到size个
    public static void resizeArr<T>(List<T> list, int size)
    {
        while (list.Count < size)
        {
            // Pads with default(T), which is null or 0. For example, a count of 5 with size 3
            // drops indices 3 and 4.
            list.Add(default(T));
        }
        if (list.Count > size)
        {
            list.RemoveRange(size, list.Count - size);
        }
    }

    public static T tryGetItemAt<T>(List<T> list, int idx)
    {
        // An index outside 0..Count-1 returns default(T).
        return isIdxIvalid(idx, list.Count) ? list[idx] : default(T);
    }

    public static void removeNullInArr<T>(List<T> list)
    {
        list.RemoveAll(item => item == null);
    }

    //下标是否有效
    public static bool isIdxIvalid(int idx, int length)
    {
        return idx >= 0 && idx < length;
    }

    //两数组元素及顺序是否相同
    public static bool isArryEquipOrder<T>(IList<T> a, IList<T> b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            // Uses the default Equals, so reference types without an override compare by identity.
            if (!EqualityComparer<T>.Default.Equals(a[i], b[i]))
            {
                return false;
            }
        }
        return true;
    }
}
