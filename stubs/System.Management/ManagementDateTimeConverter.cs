/*
 * Stands in for ManagementDateTimeConverter of the framework's System.Management where Windows is
 * not there. WMI gives times in the DMTF form yyyyMMddHHmmss.ffffff+UUU: local time to the
 * microsecond, then the local offset from UTC in minutes with its sign.
 */
namespace System.Management
{
    #region

    using System.Globalization;

    #endregion

    /// <summary>
    /// Converts between DateTime and the DMTF time strings of WMI
    /// </summary>
    public static class ManagementDateTimeConverter
    {
        /// <summary>
        /// Converts a DMTF time string to local time
        /// </summary>
        /// <param name="dmtfDate">Time in the form yyyyMMddHHmmss.ffffff+UUU</param>
        /// <returns>The same moment in local time</returns>
        public static DateTime ToDateTime(string dmtfDate)
        {
            DateTime local;
            int offset;
            if (dmtfDate == null || dmtfDate.Length != 25 || (dmtfDate[21] != '+' && dmtfDate[21] != '-')
                || !DateTime.TryParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture, DateTimeStyles.None, out local)
                || !int.TryParse(dmtfDate.Substring(21), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset))
            {
                throw new ArgumentOutOfRangeException("dmtfDate");
            }

            return DateTime.SpecifyKind(local.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// Converts a time to a DMTF time string
        /// </summary>
        /// <param name="date">Time</param>
        /// <returns>The time in the form yyyyMMddHHmmss.ffffff+UUU</returns>
        internal static string ToDmtfDateTime(DateTime date)
        {
            DateTime local = date.ToLocalTime();
            int offset = (int)TimeZoneInfo.Local.GetUtcOffset(local).TotalMinutes;
            return local.ToString("yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture)
                + (offset < 0 ? "-" : "+") + Math.Abs(offset).ToString("000", CultureInfo.InvariantCulture);
        }
    }
}
