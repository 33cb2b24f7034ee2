/*
 * Converts between nullable DateTime and Win32 FILETIME, which is split into two 32-bit halves
 * with LongUtil. Also packs a date into a 32-bit archive header time.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace TotalCommander.Plugin.Utils
{
    internal static class DateTimeUtil
    {
        public static FILETIME ToFileTime(DateTime? dateTime)
        {
            // Null is written as -2, split into its halves like any other value.
            long fileTime = dateTime.HasValue ? dateTime.Value.ToFileTime() : -2;
            return new FILETIME
                       {
                           dwHighDateTime = LongUtil.High(fileTime),
                           dwLowDateTime = LongUtil.Low(fileTime)
                       };
        }

        public static DateTime? FromFileTime(FILETIME fileTime)
        {
            long fileTimeFromHighLow = LongUtil.MakeLong(fileTime.dwHighDateTime, fileTime.dwLowDateTime);
            // Only a zero FILETIME reads back as null, so null written by ToFileTime does not
            // round-trip.
            if (fileTimeFromHighLow == 0)
            {
                return null;
            }
            return DateTime.FromFileTime(fileTimeFromHighLow);
        }

        public static int ToArchiveHeaderTime(DateTime d)
        {
            if (d.Year < 1980 || d.Year > 2100)
            {
                return 0; //بعض أرشيف الدعم 1980 كأسفل في وقت الملف
            }
            // Bits are packed as year offset from 25, month from 21, day from 16, hour from 11,
            // minute from 5, and seconds halved in the low five bits. For example, 1980-01-01
            // 00:00:00 gives 2097152 + 65536 = 2162688. From year 2044 on, the year offset of 64
            // sets the sign bit, so the result is negative.
            return (((d.Year) - 1980) << 25) | (d.Month << 21) | (d.Day << 16) | (d.Hour << 11) | (d.Minute << 5) |
                   (d.Second/2);
        }
    }
}
