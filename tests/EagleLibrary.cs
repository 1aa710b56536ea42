/*
 * Builds a small Eagle library on disk in a fresh temporary folder and runs EagleStub.exe under
 * mono to serve it on port 41595. The constructor writes the folder tree into metadata.json and
 * gives each item an images/<id>.info folder holding its metadata.json and, usually, its image
 * file. It then polls the server until it answers. Dispose stops the process and deletes the
 * folder, so a test class that takes this fixture shares one library and one server across all its
 * tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using ImageMagick;

namespace EagleZip.Tests
{
    /// <summary>
    /// An Eagle library in a temporary folder, served by the stand-in from stubs/:
    /// Fav (red.jpg, blue.png, green.webp and gone.jpg, whose file is missing) with Nested (blue.png)
    /// inside it, Empty, Big (an 11 MB file that does not compress) and Twins (red.jpg of Fav, another
    /// red.jpg and red.png).
    /// </summary>
    public sealed class EagleLibrary : IDisposable
    {
        /// <summary>
        /// The GUID makes each fixture's folder unique, so leftovers from an earlier run never
        /// collide with it.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".library");
        readonly Process standIn;

        public EagleLibrary()
        {
            // This is needed before Picture runs, because MagickImage needs the native Magick
            // library loaded the way Program loads it.
            Program.LoadMagickNative();
            Directory.CreateDirectory(Root);
            File.WriteAllText(Path.Combine(Root, "metadata.json"),
                "{\"folders\":[{\"id\":\"F1\",\"name\":\"Fav\",\"children\":[{\"id\":\"F2\",\"name\":\"Nested\",\"children\":[]}]}," +
                "{\"id\":\"F3\",\"name\":\"Empty\",\"children\":[]},{\"id\":\"F4\",\"name\":\"Big\",\"children\":[]}," +
                "{\"id\":\"F5\",\"name\":\"Twins\",\"children\":[]}]}");
            // I1 sits in both F1 and F5, so Twins gets Fav's red.jpg as well as I6's red.jpg.
            Add("I1", "red", "jpg", "\"F1\",\"F5\"", Picture(MagickFormat.Jpeg));
            Add("I2", "blue", "png", "\"F1\",\"F2\"", Picture(MagickFormat.Png));
            Add("I3", "green", "webp", "\"F1\"", Picture(MagickFormat.WebP));
            // A null content writes only metadata.json, so the item is listed but has no image
            // file.
            Add("I4", "gone", "jpg", "\"F1\"", null);
            // These are 11 MiB of seeded random bytes, identical on every run and almost
            // incompressible, so the Big zip stays above 10 MB. The .jpg name is only a label,
            // since the bytes are not a JPEG.
            var noise = new byte[11 * 1024 * 1024];
            new Random(1).NextBytes(noise);
            Add("I5", "noise", "jpg", "\"F4\"", noise);
            Add("I6", "red", "jpg", "\"F5\"", Picture(MagickFormat.Jpeg));
            Add("I7", "red", "png", "\"F5\"", Picture(MagickFormat.Png));

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EagleStub.exe");
            standIn = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{Root}\"") { UseShellExecute = false });
            // GetStringAsync().Wait() wraps a refused connection in AggregateException. The filter
            // retries up to 100 times, 100 ms apart, which is about 10 s. On the 101st failure the
            // filter is false, the exception escapes and the fixture is not built.
            using (var client = new HttpClient())
                for (int i = 0; ; i++)
                    try { client.GetStringAsync("http://localhost:41595/api/library/info").Wait(); break; }
                    catch (AggregateException) when (i < 100) { Thread.Sleep(100); }
        }

        /// <summary>
        /// This is the same images/&lt;id&gt;.info layout that the stub's item list scans for
        /// metadata.json.
        /// </summary>
        public string PathOf(string id, string file) => Path.Combine(Root, "images", id + ".info", file);

        /// <summary>
        /// folders is pasted into the JSON array unchanged, so callers pass already quoted ids,
        /// such as "\"F1\",\"F2\"".
        /// </summary>
        void Add(string id, string name, string ext, string folders, byte[] content)
        {
            Directory.CreateDirectory(Path.Combine(Root, "images", id + ".info"));
            File.WriteAllText(PathOf(id, "metadata.json"),
                $"{{\"id\":\"{id}\",\"name\":\"{name}\",\"ext\":\"{ext}\",\"folders\":[{folders}]}}");
            if (content != null) File.WriteAllBytes(PathOf(id, name + "." + ext), content);
        }

        /// <summary>
        /// Every call encodes the same 32×32 red-to-blue gradient, so I1 and I6 get identical JPEG
        /// bytes.
        /// </summary>
        static byte[] Picture(MagickFormat format)
        {
            using (var image = new MagickImage("gradient:red-blue", 32, 32))
                return image.ToByteArray(format);
        }

        /// <summary>
        /// WaitForExit comes after Kill, so the process has ended before Root is deleted
        /// recursively.
        /// </summary>
        public void Dispose()
        {
            standIn.Kill();
            standIn.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
