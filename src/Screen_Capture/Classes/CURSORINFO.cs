/*
 * Sequential-layout struct for native interop that holds a size, flags, a cursor handle and a
 * screen position.
 */
using System.Runtime.InteropServices;

namespace Screen_Capture.Classes
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct CURSORINFO
    {
        public int cbSize;

        public int flags;

        public System.IntPtr hCursor;

        public POINTAPI ptScreenPos;
    }
}
