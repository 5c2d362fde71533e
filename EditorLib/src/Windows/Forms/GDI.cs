namespace Editor.Windows.Forms
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The gdi32 calls BaseGrid uses to copy the screen area under a transparent grid.
    /// </summary>
    public static class GDI
    {
        public enum dwRop : uint
        {
            SRCCOPY = 0x00CC0020
        }

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height,
            IntPtr hdcSrc, int xSrc, int ySrc, dwRop rop);
    }
}
