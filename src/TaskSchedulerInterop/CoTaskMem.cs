// Manage Windows Task Scheduler via COM

namespace TaskSchedulerInterop {
    using System;
    using System.Runtime.InteropServices;

    class CoTaskMem {
        /// <summary>
        /// Reads a zero-terminated UTF-16 string from COM task memory and then frees that memory,
        /// so the pointer must not be used again after this call.
        /// </summary>
        public static string LPWStrToString(IntPtr lpwstr) {
            string s = Marshal.PtrToStringUni(lpwstr);
            Marshal.FreeCoTaskMem(lpwstr);
            return s;
        }
    }
}
