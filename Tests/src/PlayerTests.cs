using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talnetec.Tests
{
    /// <summary>
    /// What the player does, through the built TalnetecPlayer.exe run as a process (Main names its
    /// thread, which a process can do once). They need a display and ALSOFT_DRIVERS=null.
    /// </summary>
    public class PlayerTests
    {
        public static readonly string Bin = Path.GetDirectoryName(typeof(PlayerTests).Assembly.Location);

        public static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        /// <summary>
        /// A new folder holding the sample demo, as the build put it beside the player.
        /// </summary>
        public static string CopyDemo(string config = null)
        {
            string dir = NewFolder();
            foreach (string file in new[] { "config.xml", "script.xml", "music.wav", "logo.png", "Launcher.dll" }.Concat(Directory.GetFiles(Bin, "0*_part.dll")))
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(dir, Path.GetFileName(file)));
            }
            if (config != null)
            {
                File.WriteAllText(Path.Combine(dir, "config.xml"), config);
            }
            return dir;
        }

        /// <summary>
        /// Runs the player in a folder; gives its exit code and what it wrote to stderr.
        /// </summary>
        private static Tuple<int, string> Run(string dir, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "TalnetecPlayer.exe") + "\" " + arguments)
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardError = true,
            };
            using (Process player = Process.Start(start))
            {
                string error = player.StandardError.ReadToEnd();
                Assert.True(player.WaitForExit(120000));
                return Tuple.Create(player.ExitCode, error);
            }
        }

        [Theory]
        [InlineData("--nope", "Launcher.dll", "unknown command line option :--nope")]
        [InlineData("", "missing.dll", "dll not found : missing.dll")]
        [InlineData("", "012_part.dll", "dll from launcher does not contain a launcher thingy 012_part.dll")]
        public void BadInputEndsWithItsError(string arguments, string launcher, string error)
        {
            Tuple<int, string> run = Run(CopyDemo("<config><Launcher>" + launcher + "</Launcher></config>"), arguments);
            Assert.NotEqual(0, run.Item1);
            Assert.Contains("Talnetec.Core.Error: " + error, run.Item2);
        }

        [Fact]
        public void PlaysTheDemoToItsEndAndExits()
        {
            Stopwatch clock = Stopwatch.StartNew();
            Tuple<int, string> run = Run(CopyDemo(), "");
            Assert.Equal(0, run.Item1);
            // The music lasts 4 seconds.
            Assert.InRange(clock.Elapsed.TotalSeconds, 4, 20);
        }

        [Fact]
        public void CaptureWritesNumberedUprightFrames()
        {
            // The frames go to the demo's folder, named here with a brace.
            string demo = CopyDemo("<config><MotionBlurFrames>4</MotionBlurFrames></config>");
            string dir = demo + "{0}";
            Directory.Move(demo, dir);
            Assert.Equal(0, Run(dir, "-d \"" + dir + "\" --captureCounter 55").Item1);

            int[] numbers = Directory.GetFiles(Path.Combine(dir, "capture")).Select(file => int.Parse(Path.GetFileNameWithoutExtension(file).Substring(8))).OrderBy(n => n).ToArray();
            Assert.Equal(Enumerable.Range(55, numbers.Length), numbers);
            Assert.InRange(numbers.Last(), 100, 119);

            // At 2 s the script's third effect, a 100x100 logo red above and blue below, stands at
            // about 200,-160 of a 1280x720 screen centred in the window.
            using (Bitmap frame = new Bitmap(Path.Combine(dir, "capture", "capture_00060.png")))
            {
                float scale = frame.Width / 1280f;
                Color above = frame.GetPixel((int)(frame.Width / 2 + 205 * scale), (int)(frame.Height / 2 + 140 * scale));
                Color below = frame.GetPixel((int)(frame.Width / 2 + 205 * scale), (int)(frame.Height / 2 + 185 * scale));
                Assert.True(above.R > 200 && above.B < 100, above.ToString());
                Assert.True(below.B > 200 && below.R < 100, below.ToString());
            }
            // The first frame, a single sub-frame, is as bright as the rest: at 55/30 s the logo's
            // red half covers about 160,-108.
            using (Bitmap first = new Bitmap(Path.Combine(dir, "capture", "capture_00055.png")))
            {
                Color red = first.GetPixel(first.Width / 2 + 160, first.Height / 2 + 108);
                Assert.True(red.R > 200, red.ToString());
            }
        }

        /// <summary>
        /// The sample demo's files zipped into a .kak; gives its path.
        /// </summary>
        private static string MakeKak(string demo)
        {
            string kak = Path.Combine(NewFolder(), "demo.kak");
            ZipFile.CreateFromDirectory(demo, kak);
            return kak;
        }

        [Fact]
        public void ExtractGivesBackTheArchivesFiles()
        {
            string demo = CopyDemo();
            string kak = MakeKak(demo);
            string dir = NewFolder();

            Assert.Equal(0, Run(dir, "--extract " + kak).Item1);
            foreach (string file in Directory.GetFiles(demo))
            {
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(dir, "KakDump", Path.GetFileName(file))));
            }
        }

        [Fact]
        public void KakPlaysFromAnEmptyFolder()
        {
            string kak = MakeKak(CopyDemo());
            string dir = NewFolder();

            Assert.Equal(0, Run(dir, "--kak " + kak + " --captureCounter 0").Item1);
            Assert.True(File.Exists(Path.Combine(dir, "capture", "capture_00000.png")));
            Assert.Equal(new[] { "capture" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
        }
    }
}
