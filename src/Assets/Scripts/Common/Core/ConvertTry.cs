/*
 * Converts any value to an int and turns any conversion exception into 0.
 */
using System;

public class ConvertTry
{
    //转换失败返回0
    public static int toInt32(object value)
    {
        try
        {
            return Convert.ToInt32(value);
        }
        catch (Exception)
        {
            return 0;
        }
    }
}
