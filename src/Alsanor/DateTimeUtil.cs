/*
 * Small static helpers that convert between DateTime values and Unix seconds, compare calendar
 * days, and format a month/day string.
 */
using System;
using UnityEngine;

namespace Alsanor
{
    namespace Hex4
    {
        public class DateTimeUtil {
            public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
			//ex.DateTime.Now   
            public static int ConvertDateTimeInt(DateTime time)
            {
                // The epoch is moved to local time, so passing a local time such as DateTime.Now
                // gives seconds since the epoch. The int cast drops any fractional seconds.
                DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                int value = (int)(time - start).TotalSeconds;
                return value;
            }
	
			public static bool IsNextDay(DateTime yes, DateTime now){
				// Year*10000 + Month*100 + Day packs a date into one number that grows with the
				// calendar, so the check is true only for a later day and ignores the time of day.
				int yesd = yes.Year*10000+yes.Month*100+yes.Day;
				int nowd = now.Year*10000+now.Month*100+now.Day;	
				if(nowd>yesd){
					return true;
				}
				return false;
			}

	        public static string GetDateString(DateTime time){
             	string dateString = time.ToString("MM/dd");
             	// timeString stays empty, so the result is the month/day followed by a trailing
             	// space.
             	string timeString = string.Empty;
             	return dateString + " " + timeString;
			}
		
			public static DateTime DateTimeFromUnixTimestampSeconds(long seconds) {
				// The seconds are added to the UTC epoch and the result is then converted to the
				// device's local time.
				return UnixEpoch.AddSeconds(seconds).ToLocalTime();
			}
        }
    }
}
