/*
 * Extension helpers for ordering and summing sequences without the LINQ ordering and sum
 * operators. MyOrderBy and MyOrderByDescending both call OrderBy, which builds a new list by
 * repeated selection and uses Compare to order keys. The MySum overloads total a selected int,
 * float or double.
 */
using System.Collections.Generic;
using System;
using System.Linq;
/// <summary>
/// 拓展类方法
/// </summary>
public static class UnityExtension
{
    /// <summary>
    /// Destroys the object at the end of the frame, as Object.Destroy does.
    /// </summary>
    public static void Destroy(this UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    public static List<TSource> MyOrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        return OrderBy<TSource, TKey>(source, keySelector, false);
    }

    public static List<TSource> MyOrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
        return OrderBy<TSource, TKey>(source, keySelector, true);
    }

    /// <summary>
    /// Selection sort: each pass scans the remaining items, keeps the smallest key (largest when
    /// isdesc), appends it and removes it, so keys 3,1,2 ascending give 1, 2, 3 over three passes.
    /// A replacement needs a strict difference, so among equal keys the earliest item wins and
    /// input order is kept; an empty source gives an empty list.
    /// </summary>
    public static List<TSource> OrderBy<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, bool isdesc)
    {
        List<TSource> sortedList = new List<TSource>();
        List<TSource> remainingList = source.ToList<TSource>();
        TSource selected;
        while (remainingList.Count > 0)
        {
            selected = default(TSource);
            for (int i = 0; i < remainingList.Count; i++)
            {
                if (i == 0)
                {
                    selected = remainingList[i];
                }
                else
                {
                    if (isdesc)
                    {
                        if (Compare<TSource, TKey>(selected, remainingList[i], keySelector) < 0)
                        {
                            selected = remainingList[i];
                        }
                    }
                    else
                    {
                        if (Compare<TSource, TKey>(selected, remainingList[i], keySelector) > 0)
                        {
                            selected = remainingList[i];
                        }
                    }
                }
            }
            sortedList.Add(selected);
            // Remove drops the first element equal to selected; with equal duplicates, which copy goes
            // does not change the result.
            remainingList.Remove(selected);
        }

        return sortedList;
    }

    /// <summary>
    /// Dispatches on the key type: int and enum keys go through Utility.ToInt, float keys are
    /// compared as double, and string, DateTime and Guid keys by their own comparison or text. Any
    /// other key type returns 0, so OrderBy then leaves items in input order.
    /// </summary>
    public static int Compare<TSource, TKey>(object x, object y, Func<TSource, TKey> keySelector)
    {
        TSource x1 = (TSource)x;
        TSource y1 = (TSource)y;

        if (typeof(TKey) == typeof(int))
        {
            return Assets.Scripts.Utility.ToInt(keySelector(x1)).CompareTo(keySelector(y1));
        }
        else if (typeof(TKey) == typeof(float))
        {
            return Convert.ToDouble(keySelector(x1)).CompareTo(Convert.ToDouble(keySelector(y1)));
        }
        else if (typeof(TKey) == typeof(string))
        {
            return keySelector(x1).ToString().CompareTo(keySelector(y1));
        }
        else if (typeof(TKey) == typeof(DateTime))
        {
            return Convert.ToDateTime(keySelector(x1)).CompareTo(keySelector(y1));
        }
        else if (typeof(TKey).IsEnum)
        {
            return Assets.Scripts.Utility.ToInt(keySelector(x1)).CompareTo(Assets.Scripts.Utility.ToInt(keySelector(y1)));
        }
        else if (typeof(TKey) == typeof(Guid))
        {
            return keySelector(x1).ToString().CompareTo(keySelector(y1).ToString());
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Count and ElementAt are evaluated for each index, so the source is enumerated again on every
    /// step and must yield the same items each time; an empty source returns 0.
    /// </summary>
    public static int MySum<TSource>(this IEnumerable<TSource> source, Func<TSource, int> keySelector)
    {
        int sum = 0;

        for (int i = 0; i < source.Count<TSource>(); i++)
        {
            sum += keySelector(source.ElementAt(i));

        }

        return sum;
    }

    /// <summary>
    /// Same loop as the int overload, accumulating in float.
    /// </summary>
    public static float MySum<TSource>(this IEnumerable<TSource> source, Func<TSource, float> keySelector)
    {
        float sum = 0;

        for (int i = 0; i < source.Count<TSource>(); i++)
        {
            sum += keySelector(source.ElementAt(i));

        }

        return sum;
    }


    /// <summary>
    /// Same loop, accumulating in double.
    /// </summary>
    public static double MySum<TSource>(this IEnumerable<TSource> source, Func<TSource, double> keySelector)
    {
        double sum = 0;

        for (int i = 0; i < source.Count<TSource>(); i++)
        {
            sum += keySelector(source.ElementAt(i));

        }

        return sum;
    }
}
