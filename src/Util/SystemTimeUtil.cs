/*
 * Sets the Windows system clock through the kernel32 SetSystemTime call, which takes UTC;
 * SetLocalTime converts to UTC first.
 */
using System;
using System.Runtime.InteropServices;

namespace AuroraUIComponent.Util
{
    public class SystemTimeUtil
    {
        /// <summary>
        /// Sequential layout keeps the eight ushort fields in the order the native SYSTEMTIME
        /// expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public ushort Year;
            public ushort Month;
            public ushort DayOfWeek;
            public ushort Day;
            public ushort Hour;
            public ushort Minute;
            public ushort Second;
            public ushort Milliseconds;
        };

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetSystemTime(ref SYSTEMTIME st);

        public static int SetUTCTime(DateTime st)
        {
            SYSTEMTIME systemTime = new SYSTEMTIME();
            systemTime.Year = (ushort)(st.Year);
            systemTime.Month = (ushort)st.Month;
            systemTime.Day = (ushort)st.Day;
            systemTime.Hour = (ushort)st.Hour;
            systemTime.Minute = (ushort)st.Minute;
            systemTime.Second = (ushort)st.Second;
            // Milliseconds are zeroed and DayOfWeek stays 0.
            systemTime.Milliseconds = 0;

            SetSystemTime(ref systemTime);
            // Reads the last Win32 error right after the call, before other interop can overwrite
            // it.
            return Marshal.GetLastWin32Error();
        }

        public static int SetLocalTime(DateTime st)
        {
            // A Utc DateTime passes through unchanged; Unspecified is treated as local.
            return SetUTCTime(st.ToUniversalTime());
        }
    }
}
