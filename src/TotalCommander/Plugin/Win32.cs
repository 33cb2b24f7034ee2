using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace TotalCommander.Plugin
{
    internal static class Win32
    {
        // ReSharper disable InconsistentNaming
        public readonly static IntPtr INVALID_HANDLE = new IntPtr(-1); //كما هو محدد في رأس wincmd_fs.h	
        public const int MAX_PATH = 1024; //كما هو محدد في رأس wincmd_fs.h	
        public const int ERROR_NO_MORE_FILES = 18;
        // ReSharper restore InconsistentNaming

        [DllImport("kernel32")]
        public static extern void SetLastError(int errorCode);

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// A zero pointer reads as an empty string, never null.
        /// </summary>
        public static String GetString(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }
            return Marshal.PtrToStringUni(ptr);
        }

        /// <summary>
        /// Reads consecutive zero-terminated UTF-16 strings until an empty one. Each step advances
        /// 2 bytes per character plus 2 for the terminator, so "ab" moves 6 bytes.
        /// </summary>
        public static string[] GetStringArray(IntPtr ptr)
        {
            var result = new List<string>();

            if (ptr != IntPtr.Zero)
            {
                while (true)
                {
                    var name = Marshal.PtrToStringUni(ptr);
                    if (string.IsNullOrEmpty(name))
                    {
                        break;
                    }
                    result.Add(name);

                    ptr = new IntPtr(ptr.ToInt64() + 2*(name.Length + 1));
                }
            }

            return result.ToArray();
        }

        public static void SetString(IntPtr ptr, string str)
        {
            // MAX_PATH is used as a byte limit here, so at most 1022 bytes of UTF-16, 511
            // characters, are copied.
            SetString(ptr, str, MAX_PATH, Encoding.Unicode);
        }

        /// <summary>
        /// maxLen counts bytes. The encoded string is copied as far as it leaves room for a zero
        /// character of the encoding within maxLen, then that zero character. A null or empty
        /// string writes only the zero character, and a zero pointer writes nothing.
        /// </summary>
        public static void SetString(IntPtr ptr, string str, int maxLen, Encoding encoding)
        {
            if (ptr == IntPtr.Zero) return;
            int i = 0;
            int zeroLength = encoding.GetByteCount("\0");
            if (!string.IsNullOrEmpty(str))
            {
                byte[] bytes = encoding.GetBytes(str);
                for (; i < Math.Min(bytes.Length, maxLen - zeroLength); i++)
                {
                    Marshal.WriteByte(ptr, i, bytes[i]);
                }
            }

            for (int j = 0; j < zeroLength; j++)
            {
                Marshal.WriteByte(ptr, i + j, 0);
            }
        }
    }
}
