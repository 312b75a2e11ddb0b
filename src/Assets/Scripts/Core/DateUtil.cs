/*
 * Converts between seconds since the Unix epoch, taken in local time, and DateTime, and formats
 * durations as "ss:", "mm:ss" or "hh:mm:ss".
 */
using System;
using UnityEngine;

public class DateUtil{

	public DateUtil(){

	}
	
	public static DateTime ConvertIntDateTime( double d ){
		DateTime time = DateTime.MinValue;
		// Example: d = 60 gives one minute past the epoch, shifted to local time.
		time = TimeZone.CurrentTimeZone.ToLocalTime( new System.DateTime(1970, 1, 1) ).AddSeconds(d); 
		return time;
	}

	public static double ConvertDateTimeInt( System.DateTime time ) { 
		double intResult = 0; 
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime( new System.DateTime(1970, 1, 1) ); 
		intResult = (time - startTime).TotalSeconds;
		return intResult; 
	}
	//根据TimeSpan返回秒\分:秒\时:分:秒
	public static string getTimeSpanStr(TimeSpan ts, int len = 2)
	{
		if (len == 1)
		{
			return string.Format("{0:00}:", ts.Seconds);
		}
		else if (len == 2)
		{
			// Uses TimeSpan components: 1h 2m 5s gives "02:05", and the hour is dropped.
			return string.Format("{0:00}:{1:00}" , ts.Minutes, ts.Seconds);
		}
		else if (len == 3)
		{
			return string.Format("{0:00}:{1:00}:{2:00}" , ts.Hours, ts.Minutes, ts.Seconds);
		}
		return string.Empty;
	}
	//根据秒钟返回秒\分:秒\时:分:秒
	public static string getTimeSpanStr(int secend, int len = 2)
	{
		if (len == 1)
		{
			return string.Format("{0:00}:", secend);
		}
		else if (len == 2)
		{
			// Minutes are not capped: 3725 seconds gives "62:05", while len 3 gives "01:02:05".
			return string.Format("{0:00}:{1:00}" , secend / 60, secend % 60);
		}
		else if (len == 3)
		{
			return string.Format("{0:00}:{1:00}:{2:00}" , secend / 3600, (secend % 3600) / 60, secend % 60);
		}
		return string.Empty;
	}
}
