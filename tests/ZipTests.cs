/*
 * Exercises the Zip作成 button against the EagleLibrary fixture, which one library and one EagleStub
 * process serve for every test in ZipTests. Each test opens a fresh form through Ui.Open, which
 * empties Ui.Dir, and fills the fields directly or through settings.xml. Ui.CreateZip clicks the
 * button and answers each message box in order, and the test then inspects target/out.zip.
 * EagleDownTests takes no fixture, so no server listens on the port while it runs and the first
 * API call is refused.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using ImageMagick;
using Xunit;

namespace EagleZip.Tests
{
    public class ZipTests : IClassFixture<EagleLibrary>
    {
        const DialogResult OK = DialogResult.OK, Cancel = DialogResult.Cancel;
        readonly EagleLibrary library;
        /// <summary>
        /// target lies inside Ui.Dir, which Ui.Open deletes, so every test starts with no target
        /// folder and no out.zip.
        /// </summary>
        readonly string target = Path.Combine(Ui.Dir, "zips");
        string Zip => Path.Combine(target, "out.zip");

        public ZipTests(EagleLibrary library) => this.library = library;

        /// <summary>
        /// The names are sorted, so the expected lists in the test data must be written in sorted
        /// order, whatever order the zip stores them in.
        /// </summary>
        static string[] Entries(string zip)
        {
            using (var archive = ZipFile.OpenRead(zip))
                return archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
        }

        static byte[] Entry(string zip, string name)
        {
            using (var archive = ZipFile.OpenRead(zip))
            using (var stream = new MemoryStream())
            {
                archive.GetEntry(name).Open().CopyTo(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Fav lists I1 to I4, but gone.jpg has no file, so three entries are expected. Names carry
        /// no folder prefix, and lbl_imgCount shows the same count. settings.xml then holds the
        /// folder that was used.
        /// </summary>
        [Theory]
        [InlineData("Fav", "blue.png green.webp red.jpg")]
        [InlineData("Nested", "blue.png")]
        public void CreatesAFlatZipOfTheFolderImagesThatExist(string folder, string entries)
        {
            using (Form1 form = Ui.Open(null))
            {
                form.Get<TextBox>("txtEagleFolder").Text = folder;
                form.Get<TextBox>("txtZipTarget").Text = target;
                form.Get<TextBox>("txtZipName").Text = "out";
                var boxes = form.CreateZip(OK);
                Assert.Equal("ZIPファイルを作成しました: " + Zip, Assert.Single(boxes).Text);
                Assert.Equal(entries.Split(' '), Entries(Zip));
                Assert.Equal(entries.Split(' ').Length.ToString(), form.Get<Label>("lbl_imgCount").Text);
                Assert.Contains($"<EagleFolder>{folder}</EagleFolder>", File.ReadAllText("settings.xml"));
            }
        }

        /// <summary>
        /// With an empty name the form stops before saving, so no settings.xml appears. The unknown
        /// folder and the folder with no items get far enough to save settings. None of the three
        /// cases creates target.
        /// </summary>
        [Theory]
        [InlineData("Fav", "", "全ての設定を入力してください。")]
        [InlineData("Nope", "out", "エラー: フォルダ「Nope」が見つかりませんでした。")]
        [InlineData("Empty", "out", "画像がありません。")]
        public void FailuresShowTheirMessageAndWriteNoZip(string folder, string name, string message)
        {
            using (Form1 form = Ui.Open(null))
            {
                form.Get<TextBox>("txtEagleFolder").Text = folder;
                form.Get<TextBox>("txtZipTarget").Text = target;
                form.Get<TextBox>("txtZipName").Text = name;
                Assert.Equal(message, Assert.Single(form.CreateZip(OK)).Text);
                Assert.Equal(name != "", File.Exists("settings.xml"));
                Assert.False(Directory.Exists(target));
            }
        }

        /// <summary>
        /// Twins holds red.jpg twice and red.png once. Without conversion, the second red.jpg
        /// becomes "red (2).jpg". With WebP all three map to red.webp, so they become red.webp,
        /// "red (2).webp" and "red (3).webp". The conversion question adds a second OK, and Last()
        /// is the success box.
        /// </summary>
        [Theory]
        [InlineData(false, "red (2).jpg|red.jpg|red.png")]
        [InlineData(true, "red (2).webp|red (3).webp|red.webp")]
        public void SameFileNamesGetNumberedEntries(bool webp, string entries)
        {
            using (Form1 form = Ui.Open(Ui.Settings("Twins", target, "out", webp: webp)))
            {
                Assert.StartsWith("ZIPファイルを作成しました: ", form.CreateZip(webp ? new[] { OK, OK } : new[] { OK }).Last().Text);
                Assert.Equal(entries.Split('|'), Entries(Zip));
            }
        }

        /// <summary>
        /// The overwrite question comes before the PNG question. Cancel on either one leaves "old"
        /// untouched. The last run answers overwrite, PNG and success, which is three boxes, and
        /// the old file is replaced by a zip holding blue.png.
        /// </summary>
        [Fact]
        public void ExistingZipIsReplacedOnlyAfterOK()
        {
            using (Form1 form = Ui.Open(Ui.Settings("Nested", target, "out", png: true)))
            {
                Directory.CreateDirectory(target);
                File.WriteAllText(Zip, "old");
                Assert.Contains("上書きしますか?", Assert.Single(form.CreateZip(Cancel)).Text);
                Assert.Equal("old", File.ReadAllText(Zip));
                Assert.Contains("PNG画像", form.CreateZip(OK, Cancel)[1].Text);
                Assert.Equal("old", File.ReadAllText(Zip));
                Assert.Equal(3, form.CreateZip(OK, OK, OK).Count);
                Assert.Equal(new[] { "blue.png" }, Entries(Zip));
            }
        }

        /// <summary>
        /// Nested holds one PNG. Cancel on the question writes nothing, while OK, OK gives the
        /// question and then the success box.
        /// </summary>
        [Fact]
        public void PngCheckAsksBeforeZipping()
        {
            using (Form1 form = Ui.Open(Ui.Settings("Nested", target, "out", png: true)))
            {
                Assert.Contains("PNG画像が1枚含まれています。", Assert.Single(form.CreateZip(Cancel)).Text);
                Assert.False(File.Exists(Zip));
                Assert.Equal(2, form.CreateZip(OK, OK).Count);
                Assert.True(File.Exists(Zip));
            }
        }

        /// <summary>
        /// Re-encodes a file with Magick.NET at the given quality, so the zip entry can be compared
        /// byte for byte.
        /// </summary>
        static byte[] Webp(string file, uint quality)
        {
            using (var image = new MagickImage(file))
            {
                image.Quality = quality;
                return image.ToByteArray(MagickFormat.WebP);
            }
        }

        /// <summary>
        /// The question counts 2, which means red.jpg and blue.png but not the fileless gone.jpg.
        /// Bytes 0–3 read "RIFF" and bytes 8–11 read "WEBP", the WebP container header. Matching
        /// the quality-40 encoding but not the 85 one shows that the saved quality was used.
        /// green.webp is already WebP and is stored unchanged.
        /// </summary>
        [Fact]
        public void WebpConversionStoresRealWebpAtTheSavedQuality()
        {
            using (Form1 form = Ui.Open(Ui.Settings("Fav", target, "out", webp: true, quality: "40")))
            {
                string question = Assert.Single(form.CreateZip(Cancel)).Text;
                Assert.Contains("WebP以外の画像が2枚含まれています。", question);
                Assert.Contains(".jpg", question);
                Assert.Contains(".png", question);
                Assert.False(File.Exists(Zip));

                Assert.Equal(2, form.CreateZip(OK, OK).Count);
                Assert.Equal(new[] { "blue.webp", "green.webp", "red.webp" }, Entries(Zip));
                byte[] red = Entry(Zip, "red.webp");
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(red, 0, 4));
                Assert.Equal("WEBP", System.Text.Encoding.ASCII.GetString(red, 8, 4));
                Assert.Equal(Webp(library.PathOf("I1", "red.jpg"), 40), red);
                Assert.NotEqual(Webp(library.PathOf("I1", "red.jpg"), 85), red);
                Assert.Equal(File.ReadAllBytes(library.PathOf("I3", "green.webp")), Entry(Zip, "green.webp"));
            }
        }

        /// <summary>
        /// The 11 MiB noise file keeps the zip above 10 MB. The warning prints bytes / 1048576 to
        /// two decimals, so 11,534,336 bytes would print as 11.00 MB. The success box follows it.
        /// </summary>
        [Fact]
        public void ZipOverTenMegabytesShowsASizeWarning()
        {
            using (Form1 form = Ui.Open(Ui.Settings("Big", target, "out")))
            {
                var boxes = form.CreateZip(OK, OK);
                Assert.Equal("サイズ警告", boxes[0].Caption);
                Assert.Contains($"ファイルサイズ: {new FileInfo(Zip).Length / (1024.0 * 1024.0):F2} MB", boxes[0].Text);
                Assert.StartsWith("ZIPファイルを作成しました: ", boxes[1].Text);
            }
        }
    }

    public class EagleDownTests
    {
        [Fact]
        public void EagleNotAnsweringShowsTheApiError()
        {
            // Folder listing is the first call the click makes, so its API error is the only box.
            using (Form1 form = Ui.Open(Ui.Settings("Fav", Ui.Dir, "out")))
                Assert.StartsWith("エラー: フォルダ一覧取得でAPI通信エラー: ", Assert.Single(form.CreateZip(DialogResult.OK)).Text);
        }
    }
}
