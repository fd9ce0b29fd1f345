/*
 * Static date and time conversions: local DateTime values to and from epoch milliseconds or
 * seconds, week start and end dates, localised day names, and decimal hours to and from "HH:mm"
 * strings. The millisecond methods treat their input as local time and subtract its UTC offset,
 * while the reverse methods add seconds or milliseconds to the 1970 epoch and convert the result
 * to local time. The time-string methods share GetFraction, which splits off the two-decimal
 * fractional part used for minutes.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace VelreVo
{
    public static class TTDateHelper
    {
        #region Date Functions

        /// <summary>
        /// Converts a DateTime to UNIX Timestamp
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns></returns>
        public static long DateTimeToMilis(DateTime dateTime)
        {
            // The epoch value has unspecified kind, so the difference counts local wall-clock
            // time, and subtracting the input's UTC offset gives UTC milliseconds. At UTC+1,
            // 1970-01-01 01:00 gives 3600000 minus 3600000 = 0.
            TimeSpan timeSpan = dateTime - new DateTime(1970, 1, 1,0,0,0,0);
            timeSpan = timeSpan.Subtract(TimeZone.CurrentTimeZone.GetUtcOffset(dateTime));

            return (long)timeSpan.TotalMilliseconds;
        }

        public static long TodayMidnightToMilis()
        {
            DateTime dt_now=DateTime.Now;
            DateTime dt_today = new DateTime(dt_now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0);
            // The reference point here is 1970-01-01 01:00, not 00:00, so the result is 3600000 ms
            // smaller than DateTimeToMilis gives for the same midnight.
            TimeSpan timeSpan = dt_today - new DateTime(1970, 1, 1, 1, 0, 0, 0);
            timeSpan = timeSpan.Subtract(TimeZone.CurrentTimeZone.GetUtcOffset(dt_today));

            return (long)timeSpan.TotalMilliseconds;
        }

        public static long DateToMidnightMilis(string date)
        {
            // Parsed with the nl-NL culture, so 03-04-2015 is read day first, as 3 April. The time
            // part is dropped, the offset is taken from the parsed value, and the 01:00 reference
            // applies as in TodayMidnightToMilis.
            DateTime dt=DateTime.Parse(date, new CultureInfo("nl-NL"));
            DateTime dt_midnight = new DateTime(dt.Year,dt.Month,dt.Day, 0, 0, 0, 0);
            TimeSpan timeSpan = dt_midnight - new DateTime(1970, 1, 1, 1, 0, 0, 0);
            timeSpan = timeSpan.Subtract(TimeZone.CurrentTimeZone.GetUtcOffset(dt));

            return (long)timeSpan.TotalMilliseconds;
        }

        /// <summary>
        /// Converts a UNIX Timestamp to DateTime
        /// </summary>
        /// <param name="unixTimeStamp">UNIX Timestamp</param>
        /// <returns></returns>
        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            // Unix timestamp has been represented in seconds
            DateTime t_dateTime = new DateTime(1970, 1, 1,0,0,0,0); // Unix start.
            // ToLocalTime treats the unspecified-kind result as UTC, so 0 gives the local time of
            // the epoch.
            t_dateTime = t_dateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return t_dateTime;
        }

        /// <summary>
        /// Converts a Java Timestamp to DateTime
        /// </summary>
        /// <param name="javaTimeStamp">Java Timestamp</param>
        /// <returns></returns>
        public static DateTime JavaTimeStampToDateTime(long javaTimeStamp)
        {
            // Unix timestamp has been represented in milliseconds
            DateTime t_dateTime = new DateTime(1970, 1, 1,0,0,0,0); // Unix start. 
            t_dateTime = t_dateTime.AddMilliseconds(javaTimeStamp).ToLocalTime(); // convert timestamp to local time.
            return t_dateTime;
        }

        /// <summary>
        /// Walks back one day at a time to the culture's first weekday, at most six steps, and
        /// drops the time of day. A Wednesday with Monday as first day gives the Monday two days
        /// earlier.
        /// </summary>
        public static DateTime GetFirstDayOfWeek(DateTime dayInWeek, CultureInfo cultureInfo)
        {
            DayOfWeek firstDay = cultureInfo.DateTimeFormat.FirstDayOfWeek;
            DateTime firstDayInWeek = dayInWeek.Date;
            while (firstDayInWeek.DayOfWeek != firstDay)
                firstDayInWeek = firstDayInWeek.AddDays(-1);

            return firstDayInWeek;
        }

        public static DateTime GetFirstDayOfWeek(DateTime dayInWeek)
        {
            // The culture setting is read, but any value other than Monday is replaced, so this
            // overload always returns the Monday on or before the date.
            DayOfWeek firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (firstDay != DayOfWeek.Monday)
                firstDay = DayOfWeek.Monday;

            DateTime firstDayInWeek = dayInWeek.Date;
            while (firstDayInWeek.DayOfWeek != firstDay)
                firstDayInWeek = firstDayInWeek.AddDays(-1);

            return firstDayInWeek;
        }

        public static DateTime GetLastDayOfWeek(DateTime dayInWeek)
        {
            DateTime firstDay = GetFirstDayOfWeek(dayInWeek);
            // Always six days after the first day, with a time of 00:00.
            return firstDay.AddDays(6);
        }

        public static DateTime GetLastDayOfWeek(DateTime dayInWeek, CultureInfo culture)
        {
           DateTime firstDay = GetFirstDayOfWeek(dayInWeek,culture);
           return firstDay.AddDays(6);
        }

        public static string GetShortDayNameFromDayofWeek(DayOfWeek _day)
        {
            switch (_day)
            {
                case DayOfWeek.Monday:
                    return TTLocaleHelper.getLocaleBase("monday_short");
                case DayOfWeek.Tuesday:
                    return TTLocaleHelper.getLocaleBase("tuesday_short");
                case DayOfWeek.Wednesday:
                    return TTLocaleHelper.getLocaleBase("wednesday_short");
                case DayOfWeek.Thursday:
                    return TTLocaleHelper.getLocaleBase("thursday_short");
                case DayOfWeek.Friday:
                    return TTLocaleHelper.getLocaleBase("friday_short");
                case DayOfWeek.Saturday:
                    return TTLocaleHelper.getLocaleBase("saturday_short");
                case DayOfWeek.Sunday:
                    return TTLocaleHelper.getLocaleBase("sunday_short");
                // Reached only for values outside the seven defined days, for example an integer
                // cast to DayOfWeek.
                default:
                    return "";
            }
        }

        public static string GetLongDayNameFromDayofWeek(DayOfWeek _day)
        {
            switch (_day)
            {
                case DayOfWeek.Monday:
                    return TTLocaleHelper.getLocaleBase("monday");
                case DayOfWeek.Tuesday:
                    return TTLocaleHelper.getLocaleBase("tuesday");
                case DayOfWeek.Wednesday:
                    return TTLocaleHelper.getLocaleBase("wednesday");
                case DayOfWeek.Thursday:
                    return TTLocaleHelper.getLocaleBase("thursday");
                case DayOfWeek.Friday:
                    return TTLocaleHelper.getLocaleBase("friday");
                case DayOfWeek.Saturday:
                    return TTLocaleHelper.getLocaleBase("saturday");
                case DayOfWeek.Sunday:
                    return TTLocaleHelper.getLocaleBase("sunday");
                default:
                    return "";
            }
        }
        #endregion

        #region Time functions

        public static double GetFraction(double d)
        {
            // Formatting with en-US fixes the decimal separator to a dot and rounds to two places,
            // so 7.756 becomes "7.76".
            string numstr = d.ToString("0.00", CultureInfo.CreateSpecificCulture("en-US"));
            int index = numstr.LastIndexOf(".");

            double d_fraction = 0.0;

            if (index > 0)
            {
                // The substring keeps the dot, so ".76" parses to 0.76. A negative input loses its
                // sign here: -7.75 yields 0.75.
                string fraction = numstr.Substring(index, numstr.Length - index);
                d_fraction = Convert.ToDouble(fraction, CultureInfo.CreateSpecificCulture("en-US"));
            }

            return d_fraction;
        }

        /// <summary>
        /// Decimal hours to "HH:mm": 7.75 gives "07:45" and 12.5 gives "12:30". Hours of 100 or
        /// more are written in full. The hours are rounded to two decimals first, so 7.999 gives
        /// "08:00".
        /// </summary>
        public static string DecFloatToTTTimeString(float time)
        {
            double d_time = Math.Round(time, 2);
            double d_fraction = GetFraction(d_time);

            StringBuilder t_timeString = new StringBuilder();
            // Hours below 10 get a leading zero, and the int cast truncates, so 7.75 gives "07".
            if (d_time < 10)
                t_timeString.Append("0" + ((int)d_time));
            else
                t_timeString.Append((int)d_time);

            // The fraction has at most two decimals, so minutes peak at 0.99 × 60 = 59.4, which
            // rounds to 59 and never reaches 60.
            double d_minutes = Math.Round((d_fraction * 60), 0);
            if (d_minutes < 10)
                t_timeString.Append(":" + "0" + d_minutes);
            else
                t_timeString.Append(":" + d_minutes);


            return t_timeString.ToString();
        }

        public static string DecFloatToTTTimeString(float time, bool zeroEmpty)
        {
            // Returns an empty string only when zeroEmpty is set and the time is exactly zero;
            // otherwise it formats like the one-argument overload.
            if (!zeroEmpty || time != 0.0)
            {
                double d_time = Math.Round(time, 2);
                double d_fraction = GetFraction(d_time);

                StringBuilder t_timeString = new StringBuilder();
                if (d_time < 10)
                    t_timeString.Append("0" + ((int)d_time));
                else
                    t_timeString.Append((int)d_time);

                double d_minutes = Math.Round((d_fraction * 60), 0);
                if (d_minutes < 10)
                    t_timeString.Append(":" + "0" + d_minutes);
                else
                    t_timeString.Append(":" + d_minutes);


                return t_timeString.ToString();
            }
            else
                return "";
        }

        public static string DateTimeToTTTimeString(DateTime _dt)
        {
            // DateTime(1,1,1) equals DateTime.MinValue, the default of an unset DateTime, so unset
            // values give an empty string; others use the current culture's short time format.
            if (DateTimeToMilis(_dt) <= DateTimeToMilis(new DateTime(1, 1, 1, 0, 0, 0)))
                return "";
            else
                return _dt.ToShortTimeString();
        }

        public static float TTTimeStringToDecFloat(string time)
        {
            if (time.Contains(":"))
            {
                // Only the first two parts are used, and minutes are divided by 60, so "07:45"
                // gives 7.75 and "1:30:15" gives 1.5. Parsing uses the current culture.
                string[] t_timeStr = time.Split(':');
                string hour = t_timeStr[0];
                string minutes = t_timeStr[1];

                float floatT = float.Parse(hour)+float.Parse(minutes)/60;

                return floatT;

            }
            else
                throw new FormatException();
        }   
        #endregion
    }
}
