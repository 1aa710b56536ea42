/*
 * Checks what Form1 shows as soon as it opens from a settings.xml that Ui.Open writes. This covers
 * field values, the WebP quality label, the error box for XML it cannot parse, and the character
 * and rating radios chosen from the saved zip name. It also checks how clicking those radios
 * rewrites the zip name.
 */
using System.Windows.Forms;
using Xunit;

namespace EagleZip.Tests
{
    public class StartTests
    {
        /// <summary>
        /// A saved quality of 101 is expected to show as 85, the same value Ui.Settings writes by
        /// default.
        /// </summary>
        [Theory]
        [InlineData("70", "70")]
        [InlineData("101", "85")]
        public void SettingsFileFillsTheWindow(string savedQuality, string shownQuality)
        {
            using (Form1 form = Ui.Open(Ui.Settings("Fav", "/tmp/out", "A", webp: true, png: true, quality: savedQuality)))
            {
                Assert.Equal("EagleからZip作成", form.Text);
                Assert.Equal("Fav", form.Get<TextBox>("txtEagleFolder").Text);
                Assert.Equal("/tmp/out", form.Get<TextBox>("txtZipTarget").Text);
                Assert.Equal("A", form.Get<TextBox>("txtZipName").Text);
                Assert.True(form.Get<CheckBox>("chk_webp").Checked);
                Assert.True(form.Get<CheckBox>("chk_png").Checked);
                Assert.Equal(shownQuality, form.Get<Label>("lblWebpQuarity").Text);
            }
        }

        [Fact]
        public void UnreadableSettingsFileIsReportedAndTheWindowStillOpens()
        {
            Form1 form = null;
            // Ui.Open runs inside Answer because the error box appears while the form is being
            // built. The lambda assigns form so the window can still be checked and disposed after
            // OK closes the box.
            var boxes = Ui.Answer(() => form = Ui.Open("<Settings><EagleFolder>"), DialogResult.OK);
            using (form)
            {
                Assert.StartsWith("設定の読み込みエラー: ", Assert.Single(boxes).Text);
                Assert.True(form.Visible);
            }
        }

        /// <summary>
        /// The name "凛子_R15_x" selects rdo_rinko and rdo_r15. An empty name is expected to leave
        /// rdo_nene and rdo_r18 checked. In both cases the text box keeps the saved name exactly.
        /// </summary>
        [Theory]
        [InlineData("凛子_R15_x", "rdo_rinko", "rdo_r15")]
        [InlineData("", "rdo_nene", "rdo_r18")]
        public void RadiosFollowTheSavedNameWithoutChangingIt(string savedName, string character, string rating)
        {
            using (Form1 form = Ui.Open(Ui.Settings("Fav", "/tmp/out", savedName)))
            {
                Assert.True(form.Get<RadioButton>(character).Checked);
                Assert.True(form.Get<RadioButton>(rating).Checked);
                Assert.Equal(savedName, form.Get<TextBox>("txtZipName").Text);
            }
        }

        [Fact]
        public void RadiosRewriteTheZipName()
        {
            // With no settings.xml the form starts from its defaults. A click replaces only its
            // own part of the name: "A" becomes "A_R15", the character radio swaps the first part
            // to give "愛花_R15", and the rating radio swaps the suffix to give "愛花_R18G".
            using (Form1 form = Ui.Open(null))
            {
                var name = form.Get<TextBox>("txtZipName");
                name.Text = "A";
                form.Get<RadioButton>("rdo_r15").PerformClick();
                Assert.Equal("A_R15", name.Text);
                form.Get<RadioButton>("rdo_manaka").PerformClick();
                Assert.Equal("愛花_R15", name.Text);
                form.Get<RadioButton>("rdo_r18g").PerformClick();
                Assert.Equal("愛花_R18G", name.Text);
            }
        }
    }
}
