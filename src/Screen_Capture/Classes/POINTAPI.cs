/*
 * Sequential-layout pair of integer x and y coordinates for native interop.
 */
using System.Runtime.InteropServices;

namespace Screen_Capture.Classes
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct POINTAPI
    {
        public int x;

        public int y;
    }
}
