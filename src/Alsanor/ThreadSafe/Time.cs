/*
 * Clock helpers where Now reads GlobalUtility.TimeNow under a lock, UtcNow converts that reading
 * to universal time, and EpochTime turns a time into whole seconds since 1970-01-01.
 */
using System;

namespace Alsanor.ThreadSafe
{
    public static class Time
    {
        private static readonly DateTime JANUARY_FIRST_1970 = new DateTime(1970, 1, 1);

        private static readonly object Lock = new object();

        public static DateTime Now()
        {
            DateTime result;
            lock (Lock)
            {
                result = GlobalUtility.TimeNow;
            }
            return result;
        }

        public static DateTime UtcNow()
        {
            return Now().ToUniversalTime();
        }

        public static int EpochTime()
        {
            return (int)UtcNow().Subtract(JANUARY_FIRST_1970).TotalSeconds;
        }

        /// <summary>
        /// The argument is not converted to UTC, so pass a UTC time; for example 1970-01-01
        /// 00:01:40 gives 100, with any fraction of a second dropped by the int cast.
        /// </summary>
        public static int EpochTime(DateTime time)
        {
            return (int)time.Subtract(JANUARY_FIRST_1970).TotalSeconds;
        }
    }
}
