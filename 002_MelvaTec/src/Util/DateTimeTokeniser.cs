using System;

namespace MelvaTec.Util
{
    /// <summary>
    /// Reads dates and times from text
    /// </summary>
    public static class DateTimeTokeniser
    {
        /// <summary>
        /// Reads the date and time in text, taking what it lacks from baseTime
        /// </summary>
        public static DateTime Tokenise(string text, DateTime baseTime, DateTimeFlags flags)
        {
            DateTime parsed = DateTime.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.NoCurrentDateDefault);
            if ((flags & DateTimeFlags.TimeOnly) != 0 || parsed.Date == DateTime.MinValue.Date)
                return baseTime.Date + parsed.TimeOfDay;
            return parsed;
        }
    }
}
