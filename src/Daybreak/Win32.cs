/*
 * Windows facts that the preflight checks read: SSE4.2 support through the installer's own native
 * helper, byte sizes formatted as Explorer shows them, and the real OS version and bitness.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Daybreak.Win32
{
    public static class Native
    {
        /// <summary>
        /// Throws DllNotFoundException when the helper beside Dawn.exe is missing.
        /// </summary>
        [DllImport("DawnNative", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsSSE42OrLater();
    }

    public static class Shlwapi
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr StrFormatByteSizeW(long size, StringBuilder buffer, int bufferSize);

        public static string FormatByteSize(long size)
        {
            var buffer = new StringBuilder(32);
            StrFormatByteSizeW(size, buffer, buffer.Capacity);
            return buffer.ToString();
        }
    }

    public static class WindowsEnvironment
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OsVersionInfo
        {
            public int Size, Major, Minor, Build, PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string ServicePack;
        }

        [DllImport("ntdll.dll")]
        private static extern int RtlGetVersion(ref OsVersionInfo info);

        /// <summary>
        /// The real version, which unlike Environment.OSVersion no manifest shims; null when
        /// ntdll cannot tell.
        /// </summary>
        public static Version OSVersion
        {
            get
            {
                var info = new OsVersionInfo { Size = Marshal.SizeOf(typeof(OsVersionInfo)) };
                try
                {
                    return RtlGetVersion(ref info) == 0 ? new Version(info.Major, info.Minor, info.Build) : null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public static bool Is64Bit => Environment.Is64BitOperatingSystem;
    }
}
