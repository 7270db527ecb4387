/*
 * Holds a native handle together with plain integer position and edge fields.
 */
using System;

namespace SelroTia
{
    public class PresentationParameters
    {
        public IntPtr Handle;
        public int X;
        public int Y;
        public int Left;
        public int Right;
        public int Bottom;
        public int Top;
    }
}
