/*
 * Random picks from arrays and by weight.
 */
using System.Collections.Generic;

public class RandomUtil
{
    public static T getRandomElementInArray<T>(T[] arr)
    {
        return arr[UnityEngine.Random.Range(0, arr.Length)];
    }

    //按权重rates随机选出values中的一个
    public static int selectByRate(List<int> rates, List<int> values)
    {
        int total = 0;
        for (int i = 0; i < rates.Count; i++)
        {
            total += rates[i];
        }
        // For example, with rates [1,3] the draw is 0..3. A draw of 0 falls in the first weight's
        // bucket and 1..3 in the second, so the odds are 1 in 4 and 3 in 4.
        int r = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < rates.Count; i++)
        {
            r -= rates[i];
            if (r < 0)
            {
                return values[i];
            }
        }
        // Returned when the loop finds no bucket.
        return values[values.Count - 1];
    }
}
