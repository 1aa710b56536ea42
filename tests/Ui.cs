using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EagleZip.Tests
{
    /// <summary>Drives Form1 as Program starts it and answers its message boxes.</summary>
    static class Ui
    {
        public static string Settings(string folder, string target, string name, bool webp = false, bool png = false, string quality = "85") =>
            $"<Settings><EagleFolder>{folder}</EagleFolder><ZipTarget>{target}</ZipTarget><ZipName>{name}</ZipName>" +
            $"<ConvertToWebp>{webp}</ConvertToWebp><CheckPng>{png}</CheckPng><WebpQuality>{quality}</WebpQuality></Settings>";

        /// <summary>The tests' working directory, emptied by each Open.</summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "EagleZip.Tests");

        /// <summary>Opens the window in an empty working directory that holds the given settings.xml.</summary>
        public static Form1 Open(string settingsXml)
        {
            Directory.SetCurrentDirectory(Path.GetTempPath());
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            if (settingsXml != null) File.WriteAllText(Path.Combine(Dir, "settings.xml"), settingsXml);
            Directory.SetCurrentDirectory(Dir);
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Program.LoadMagickNative();
            var form = new Form1();
            form.Show();
            return form;
        }

        public static T Get<T>(this Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Runs action and answers the boxes it shows in turn (any further box with OK), pumping
        /// messages until the async click handler has gone past the last one. Returns (caption, text).
        /// </summary>
        public static List<(string Caption, string Text)> Answer(Action action, params DialogResult[] answers)
        {
            var shown = new List<(string, string)>();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None).ToList())
                {
                    string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    shown.Add((box.Text, text));
                    box.DialogResult = shown.Count <= answers.Length ? answers[shown.Count - 1] : DialogResult.OK;
                }
            };
            timer.Start();
            action();
            for (var clock = Stopwatch.StartNew(); shown.Count < answers.Length; Pump())
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(60), "boxes so far: " + string.Join(" / ", shown));
            // The handler goes on past the last box; a box shown after it is answered with OK and recorded.
            for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 300; Pump()) { }
            timer.Stop();
            return shown;
        }

        /// <summary>Clicks Zip作成 and answers the boxes it shows.</summary>
        public static List<(string Caption, string Text)> CreateZip(this Form1 form, params DialogResult[] answers) =>
            Answer(() => form.Get<Button>("btnCreateZip").PerformClick(), answers);

        static void Pump()
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}
