/*
 * Splits a 64-bit value into signed 32-bit high and low halves and joins them back.
 */
using System;

namespace TotalCommander.Plugin.Utils
{
    internal static class LongUtil
    {
        public static int High(long @long)
        {
            return (Int32) (@long >> 32);
        }

        public static int Low(long @long)
        {
            // Shifting left by 32 moves the low half up, so High then returns those bits as an
            // int.
            return High(@long << 32);
        }

        public static long MakeLong(int high, int low)
        {
            // The uint cast stops sign extension. A low half of -1 adds 0xFFFFFFFF instead of
            // subtracting 1 from the high half.
            return (((long) high) << 32) + (uint) low;
        }
    }
}
