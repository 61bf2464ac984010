using System.Runtime.InteropServices;

namespace StalkerLib
{
    /// <summary>
    /// Static P/Invoke bindings to Windows kernel32 and to an export of the native xrCore library.
    /// </summary>
    class xrCore
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto)]
        public static extern uint LoadLibrary(string dllname);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError", CharSet = CharSet.Auto)]
        public static extern uint GetLastError();

        /// <summary>
        /// Out makes the marshaller copy the native writes back into the caller's dest array.
        /// </summary>
        [DllImport("xrCore.Dll", EntryPoint = "?rtc_decompress@@YAIPAXIPBXI@Z")]
        public static extern uint RtcDecompress([Out]byte[] dest, uint destlen, byte[] src, uint srclen);
    }
}
