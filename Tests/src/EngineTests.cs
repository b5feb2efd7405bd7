/*
 * Tests loading, drawing and music inside the test process, on the sample demo copied by
 * PlayerTests into a temporary folder. Script swaps in a short script and points the static
 * Kak.DemoDir at that folder, so these tests rely on the assembly's disabled parallelization.
 */
using System;
using System.IO;
using System.Threading;

using OpenTK;
using Talnetec.Core;
using Xunit;

namespace Talnetec.Tests
{
    /// <summary>
    /// The engine's rules, in the test's own process.
    /// </summary>
    public class EngineTests
    {
        private static string Script(string effects)
        {
            string dir = PlayerTests.CopyDemo();
            File.WriteAllText(Path.Combine(dir, "script.xml"), "<script>" + effects + "</script>");
            Kak.DemoDir = dir;
            return dir;
        }

        [Fact]
        public void EffectParametersAreNumbersOrParts()
        {
            // x is 3, and at 3 seconds t = 3 - 1 = 2.
            Script("<effect start='1' end='5' x='3' posX='7.5' angle='012_part.dll' alpha='010_part.dll' />");
            Core.Core.LoadScript("script.xml");
            Effect effect = Core.Core.EffectManager.Effects[0];

            Assert.Equal(7.5f, effect.Value("posX", 3));
            Assert.Equal(Effect.Defaults["width"], effect.Value("width", 3));
            // 012 gives 60 + 90 t, 010 gives x t, with t in seconds since the effect's start.
            Assert.Equal(240f, effect.Value("angle", 3));
            Assert.Equal(6f, effect.Value("alpha", 3));
        }

        [Fact]
        public void AMissingFileEndsInItsError()
        {
            Script("<effect start='0' end='1' angle='nothere.dll' />");
            // The Error raised by Kak.Load for the absent dll passes out of LoadScript unchanged.
            Assert.Contains("nothere.dll", Assert.Throws<Error>(() => Core.Core.LoadScript("script.xml")).Message);
            Kak.DemoDir = PlayerTests.NewFolder();
            // An empty folder fails at the script itself.
            Assert.Contains("script.xml", Assert.Throws<Error>(() => Core.Core.LoadScript("script.xml")).Message);
        }

        [Fact]
        public void AnEffectIsDrawnFromItsStartUntilItsEnd()
        {
            Script("<effect start='1' end='2' />");
            // The window supplies the GL context that the projection and the draws need.
            using (GameWindow window = new GameWindow(64, 36))
            {
                Core.Core.InitAfterGLContextCreation();
                Core.Core.LoadScript("script.xml");
                foreach (double seconds in new[] { 0.5, 1, 1.5, 2 })
                {
                    Core.Core.EffectManager.Draw(TimeSpan.FromSeconds(seconds));
                    using (var frame = Util.GrabScreenshot(64, 36))
                    {
                        // A plain white quad of the default 1280x720 fills the view, so the centre
                        // is green 255 only while 1 <= t < 2; at exactly 2 it is gone, since End
                        // is exclusive.
                        Assert.Equal(seconds >= 1 && seconds < 2 ? 255 : 0, frame.GetPixel(32, 18).G);
                    }
                }
            }
        }

        [Fact]
        public void MusicSeeksPausesAndFinishes()
        {
            // Init reads music.wav through Kak, here from the test's build folder.
            Kak.DemoDir = PlayerTests.Bin;
            Core.Core.Init();
            Music music = Core.Core.Music;

            music.Pause = false;
            music.Pos = TimeSpan.FromSeconds(-1);
            // A negative seek is clamped to 0.
            Assert.InRange(music.Pos.TotalSeconds, 0, 0.1);
            music.Pos = TimeSpan.FromSeconds(1.5);
            Assert.InRange(music.Pos.TotalSeconds, 1.5, 1.6);
            Thread.Sleep(300);
            music.Pause = true;
            TimeSpan paused = music.Pos;
            Assert.InRange(paused.TotalSeconds, 1.6, 2.2);
            Thread.Sleep(300);
            // While paused, the position does not advance.
            Assert.Equal(paused, music.Pos);
            Assert.False(music.FinishedPlaying);

            // 4 seconds is not before the music's end, so the setter stops it.
            music.Pos = TimeSpan.FromSeconds(4);
            Assert.True(music.FinishedPlaying);
            // The script is no WAV file, so WavReader's Error names it.
            Assert.Contains("script.xml", Assert.Throws<Error>(() => new Music("script.xml")).Message);
        }
    }
}
