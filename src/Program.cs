using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EagleZip
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            LoadMagickNative();
            Application.Run(new Form1());
        }

        [DllImport("libdl.so.2")]
        static extern IntPtr dlopen(string fileName, int flags);

        /// <summary>
        /// Under Mono the native Magick library carries its own GLib and fontconfig. Loaded the
        /// usual way it binds to, or is bound by, the copies that libgdiplus uses, and aborts or
        /// loses the fonts. So libgdiplus is loaded first, then Magick's library with
        /// RTLD_DEEPBIND so that it keeps its own symbols; Magick.NET later gets the same handle.
        /// The other architecture's file simply fails to load.
        /// </summary>
        internal static void LoadMagickNative()
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix) return;
            dlopen("libgdiplus.so.0", 2 | 0x100); // RTLD_NOW | RTLD_GLOBAL
            foreach (string arch in new[] { "x64", "arm64" })
                dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"libMagick.Native-Q8-{arch}.dll.so"), 2 | 8); // RTLD_NOW | RTLD_DEEPBIND
        }
    }
}
