/*
 * Runs a demo player in an OpenTK window. Main reads the command line, loads the configuration,
 * finds an IConfigurationProvider in the launcher assembly and lets it adjust the settings,
 * initialises Core, then opens the window with the chosen device, resolution and graphics mode.
 * When the window loads, TakeOff does the GL-dependent setup, loads the script behind a loading
 * screen and unpauses the music. Each rendered frame uses the music position as its clock, draws
 * the effects, and then either swaps at once or averages several sub-frames in the accumulation
 * buffer for motion blur. It saves PNG frames when capturing, and the keyboard seeks, toggles
 * fullscreen or vsync, and quits.
 */
using System;
using System.Linq;
using System.Text;

using System.Globalization;
using System.Threading;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Talnetec.Core;

using System.IO;
using System.Diagnostics;

using OpenTK.Input;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;

using Error = Talnetec.Core.Error;
namespace Talnetec.Player
{
    using Core = Talnetec.Core.Core;
    using Configuration = Talnetec.Core.Configuration;

    public class KickStart : GameWindow
    {
        [DllImport("user32.dll")]
        static extern int ShowCursor(bool bShow);

        private TraceSource console = Logger.get("KickStart");
        /// <summary>
        /// Static so that Main can set the starting frame before the window exists. It counts
        /// rendered sub-frames, not output frames, and drives the capture clock, the FPS ring
        /// buffer and the motion-blur batching.
        /// </summary>
        private static Int32 frameCounter = 0;
        /// <summary>
        /// Set by Escape or by the end of the music; the next OnRenderFrame stops the music and
        /// exits.
        /// </summary>
        private bool die = false;

        bool loadingFinished = false;

        int accumFrames = 0;
        float[] fpses = new float[400];

        /// <summary>
        /// The base call requests a 2.1 context, so the GL version check below can run because the
        /// context already exists.
        /// </summary>
        public KickStart(DisplayResolution reso,GraphicsMode mode, GameWindowFlags flags, DisplayDevice device)
            : base(reso.Width, reso.Height, mode, "The shit is coming out now", flags, device, 2, 1, GraphicsContextFlags.Default)
        {

            string version = GL.GetString(StringName.Version);
            int majorVersion;
            // Only the first character of the version string is parsed; if it isn't a digit,
            // TryParse fails and no error is thrown.
            if (Int32.TryParse(version.Substring(0, 1), out majorVersion) && majorVersion < 2)
            {
                throw new Error("OpenGL version too low: " + majorVersion + " ("+version+") Want at least 2.1");
            }

            this.VSync = VSyncMode.On;
            


            this.Context.VSync = true;

            // Stored so that Alt+Enter can later change or restore this device's resolution.
            Configuration.get().Device = device;
            console.TraceInformation("Loading GameWindow");
            Core.KeyboardDevice = base.Keyboard;

        }

        System.TimeSpan old = new System.TimeSpan(0);

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            Core.Music.Stop();
        }
        protected override void OnResize(EventArgs e)
        {
            console.TraceInformation("got onresizeevent on video :" + e);

            // Keeps the configured aspect ratio by deriving the height from the width and centring
            // it vertically. For example, width 1280 at 16:9 gives 720, and in an 800-pixel-high
            // window the viewport starts at Y = 40.
            int newHeight = (int)Math.Round(Width /Configuration.get().AspectRatio);
            Debug.Assert(Width > 0, "width must not be negative");
            Debug.Assert(Height > 0, "height must not be negative");
            Configuration.get().viewPort.Y = ((Height - newHeight)/2);
            console.TraceInformation("after ratio correction :{0}x{1} xpos {2}", Width, newHeight, Configuration.get().viewPort.Y);
            Configuration.get().ResizeEventHandler(this, Width, newHeight);
            GL.Viewport(Configuration.get().viewPort);
        }
        int same = 0;
        int accumCount = 1;
        protected override void OnRenderFrame(OpenTK.FrameEventArgs e)
        {
            // The end of the music ends the demo, by the same path as Escape.
            if (Core.Music.FinishedPlaying)
            {
                die = true;
            }

            if (die)
            {
                Core.Music.Stop();
                Exit();
                return;
            }
            if (Configuration.get().capture)
            {
                float motionBlurFrames = Configuration.get().MotionBlurFrames;

                motionBlurFrames = motionBlurFrames == 0 ? 1 : motionBlurFrames;

                // In capture mode, time follows the frame counter rather than playback, so each
                // output frame is 1/30 s. With 4 blur frames, counter 400 gives 400 / 120 ≈ 3.33
                // s.
                Core.Music.Pos = System.TimeSpan.FromSeconds(frameCounter / (30d * motionBlurFrames));

            }
            // Counts frames on which the music position did not advance; the count is shown in the
            // title.
            if (Core.Music.Pos.Ticks == old.Ticks)
                same++;
            old = Core.Music.Pos;
            var time = Core.Music.Pos;
            Core.EffectManager.Draw(time);


            // The slot index wraps at 400, so the average covers the last 400 frames. Slots not
            // yet filled still hold zero, which pulls the average down during the first 400
            // frames.
            fpses[frameCounter % fpses.Length] = (float)RenderFrequency;
            float accumFPS = 0;
            foreach (var fps in fpses)
            {
                accumFPS += fps;
            }
            accumFPS = (int)(accumFPS / fpses.Length);

            Title = string.Format("Seconds: {0,-20}Time: {1,-20}FPS:{2} {3} {4}", Core.Music.Pos.TotalSeconds, time, accumFPS, same,this.Context.VSync);

            if (Configuration.get().MotionBlurFrames == 0)
            {
                if (Configuration.get().capture)
                {
                    captureNow();
                }
                Context.SwapBuffers();
            }
            else
            {
                // Adds this sub-frame to the accumulation buffer at weight 1/N.
                GL.Accum(AccumOp.Accum, 1f / Configuration.get().MotionBlurFrames);
                // The first frame, counted from the start frame, is returned alone, so the buffer
                // is cleared before the first full batch.
                if (accumCount >= Configuration.get().MotionBlurFrames || frameCounter % Configuration.get().MotionBlurFrames == 0)
                {

                    // Scales by N divided by the number of sub-frames actually added. A full batch
                    // gives 4/4 = 1, and a lone first frame with N = 4 gives 4/1 = 4, restoring
                    // full brightness.
                    GL.Accum(AccumOp.Return, (float)Configuration.get().MotionBlurFrames / accumCount);
                    if (Configuration.get().capture)
                    {
                        captureNow();
                    }
                    Context.SwapBuffers();



                    // Clearing after the swap starts the next batch empty; accumCount goes to 0
                    // here and back to 1 just below.
                    GL.Clear(ClearBufferMask.AccumBufferBit);
                    accumCount = 0;
                }
                accumCount++;
            }
            frameCounter++;
        }

        private void captureNow()
        {
            // Playback is silenced while capturing, since time is driven by the counter rather
            // than by audio.
            Core.Music.Volume = 0;
            using (Bitmap image = Util.GrabScreenshot(this.Width, this.Height))
            {
                float motionBlurFrames = Configuration.get().MotionBlurFrames;

                motionBlurFrames = motionBlurFrames == 0 ? 1 : motionBlurFrames;


                // The division is in float, so the file number counts output frames. For example,
                // counter 400 with 4 blur frames writes capture_00100.png.
                string file = Kak.DemoDir + string.Format("/capture/capture_{0:00000}.png", frameCounter/ motionBlurFrames);
                console.TraceInformation(file);
               
                image.Save(file, ImageFormat.Png);

            }
        }

        private void Keyboard_KeyDown(object s, KeyboardKeyEventArgs key)
        {
           KeyboardDevice kb= (KeyboardDevice)s;
           console.TraceInformation("key {0}", key);

           // Alt+Enter toggles fullscreen. The device resolution is changed or restored only when
           // both a device and a resolution are configured.
           if ((kb[Key.AltLeft]||kb[Key.AltRight])&&kb[Key.Enter])
           {
               if (WindowState == WindowState.Fullscreen)
               {
                   if (Configuration.get().Device != null && Configuration.get().Resolution != null)
                   {
                       Configuration.get().Device.RestoreResolution();
                   }
                   WindowState = WindowState.Normal;
               }
               else
               {
                   if (Configuration.get().Device != null && Configuration.get().Resolution != null)
                   {
                       Configuration.get().Device.ChangeResolution(Configuration.get().Resolution);
                   }
                   WindowState = WindowState.Fullscreen;
               }
           }          
           switch (key.Key)
           {
               case Key.Escape :
                   {
                       die = true;
                       console.TraceInformation("die die");
                   }
                   break;
               case Key.Left:
                   {
                       // Left and Right seek 1 second back or forward; Up and Down seek 10 seconds
                       // back or forward.
                       Core.Music.Pos -= new System.TimeSpan(0, 0, 1);
                   }
                   break;
               case Key.Right:
                   {
                       Core.Music.Pos += new System.TimeSpan(0, 0, 1);
                   }
                   break;
               case Key.Up:
                   {
                       Core.Music.Pos -= new System.TimeSpan(0, 0, 10);
                   }
                   break;
               case Key.Down:
                   {
                       Core.Music.Pos += new System.TimeSpan(0, 0, 10);
                   }
                   break;
               case Key.V:
                   {
                       // Flips vsync on the context only.
                       Context.VSync =! Context.VSync ;
                   }
                   break;
               case Key.Enter :
                   break;
           }
        }
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                Title = "Get ready for the launch!";
                TakeOff();
            }
            catch (Exception err)
            {
                // Any failure during loading is rethrown wrapped in the project's Error type.
                throw new Error(err);
            }
        }
        protected override void OnUnload(EventArgs e)
        {
            // Textures are released before the base unload runs.
            TextureManager.DestroyAllTextures();
            base.OnUnload(e);
        }

        public void TakeOff()
        {
            Core.InitAfterGLContextCreation();
            if (Configuration.get().FullScreen)
            {
                CursorVisible = false;
            }

            LoadingScreen loadingScreen = new LoadingScreen();
            // These callbacks let the loading screen pump window events, show progress in the
            // title and present frames while the script loads.
            loadingScreen.ProcessEventsCallback += new EventHandler<EventArgs>(loadingScreen_ProcessEventsCallback);
            loadingScreen.InfoStringCallback += new EventHandler<InfoStringEventArgs>(loadingScreen_InfoStringCallback);
            loadingScreen.SwapBuffersCallback += new EventHandler<EventArgs>(loadingScreen_SwapBuffersCallback);
            // Key handling is attached only here, so keys do nothing until loading has reached
            // this point.
            Keyboard.KeyDown += new EventHandler<KeyboardKeyEventArgs>(Keyboard_KeyDown);

            Core.LoadScript("script.xml");
            loadingScreen.DoneLoading();
            // Music starts only after the script has loaded and the loading screen has finished,
            // so demo time begins at the first real frame.
            Core.Music.Pause = false;
        }

        private void loadingScreen_SwapBuffersCallback(object sender, EventArgs e)
        {
            SwapBuffers();
        }

        private void loadingScreen_InfoStringCallback(object sender, InfoStringEventArgs e)
        {
            Title = e.Info;
        }

        private void loadingScreen_ProcessEventsCallback(object sender, EventArgs e)
        {
            ProcessEvents();
        }

        [STAThread]
        public static void Main(string[] arguments)
        {
            TraceSource console = Logger.get("Main");
            // The invariant culture makes number parsing and formatting, such as int.Parse and the
            // title, independent of system locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.Name = "MainThread";
            Application.SetCompatibleTextRenderingDefault(true);

            // This first pass handles only --kak, and it runs before Configuration.Load so the
            // archive is already open when the configuration loads. Every option expects its value
            // in the next argument, and a missing value raises an index exception.
            for (int i = 0; i < arguments.Length; i++)
            {
                switch (arguments[i])
                {
                    case "--kak":

                        Kak.LoadOnlyFromKak = true;
                        Kak.OpenKakFile(arguments[i + 1]);
                        console.TraceInformation("Loading everything from `{0}`", arguments[i + 1]);
                        i++;
                        break;

                }
            }

            Configuration.Load();
            
            //Parse command line option, and override from script
            for (int i = 0; i < arguments.Length; i++)
            {
                switch (arguments[i])
                {
                    case "--captureCounter":
                        Configuration.get().capture = true;
                        frameCounter = int.Parse(arguments[i + 1]);
                        console.TraceInformation("cc:" + frameCounter);

                        // The start frame is given in output frames and scaled to sub-frames,
                        // matching the counter used in OnRenderFrame; start 100 with 4 blur frames
                        // becomes 400; a zero setting counts as one, as in OnRenderFrame.
                        frameCounter = frameCounter*Math.Max(1, Configuration.get().MotionBlurFrames);
                        i++;
                        break;

                    case "--fullscreen":
                    case "-f":
                        // Any value other than the exact string "true" selects windowed mode.
                        Configuration.get().FullScreen = arguments[i + 1] == "true";
                        i++;
                        break;

                    case "--demodir":
                    case "-d":
                        Kak.DemoDir = arguments[i + 1];
                        i++;
                        break;

                    case "--extract":
                        Kak.OpenKakFile(arguments[i + 1]);
                        console.TraceInformation("Dumping everything from `{0}` to KakDump",arguments[i + 1]);
                        Kak.Extract("KakDump");
                        // Extraction returns without starting the player.
                        return;

                    case "--kak":
                        // Already handled in the first pass; its value is skipped here.
                        i++;
                        break;
                    default:
                        // Any unrecognised argument aborts startup.
                        throw new Error("unknown command line option :" + arguments[i]);
                }
            }

            console.TraceInformation("attempting to load: " + Configuration.get().Launcher);
            Assembly asm;
            try
            {
                asm = Util.LoadAssembly(Configuration.get().Launcher);
            }
            catch (Exception)
            {
                throw new Error("dll not found : " + Configuration.get().Launcher);
            }
            Type[] types = asm.GetTypes();
            IConfigurationProvider provider = null;
            // Every type is scanned, and if several implement the interface, the last one found is
            // used.
            foreach (var current in types)
            {
                if (current.GetInterface("Talnetec.Core.IConfigurationProvider") != null)
                {
                    provider = (IConfigurationProvider)Activator.CreateInstance(current);
                }
            }

            if (provider == null)
            {
                throw new Error("dll from launcher does not contain a launcher thingy " + Configuration.get().Launcher);
            }
            // Runs after the command-line overrides, so the provider's settings are applied on top
            // of them.
            provider.SetConfiguration();

            if (Configuration.get().capture)
            {
                // Capture writes into this folder, which must exist before the first frame is
                // saved.
                Directory.CreateDirectory(Kak.DemoDir + "/capture");
            }
            Core.Init();



            GameWindowFlags flags = Configuration.get().FullScreen ? GameWindowFlags.Fullscreen : GameWindowFlags.Default;
            DisplayDevice device = Configuration.get().Device;
            if (device == null)
            {
                device = DisplayDevice.Default;
            }
            DisplayResolution reso = Configuration.get().Resolution;
            if (reso == null)
            {
                // Without a configured resolution, the closest mode to the viewport size at 32 bpp
                // and 75 Hz is selected.
                reso = device.SelectResolution(Configuration.get().viewPort.Width,Configuration.get().viewPort.Height,32,75);
            }

            int fsaa = Configuration.get().Fsaa;

            // Requests 32-bit colour, 24-bit depth, no stencil, the configured FSAA samples, a
            // 32-bit accumulation buffer for the motion blur in OnRenderFrame, and two buffers for
            // double buffering.
            GraphicsMode mode = new GraphicsMode(new ColorFormat(32), 24, 0, fsaa, new ColorFormat(32), 2);
            // Run blocks until the window exits, and the window is disposed afterwards.
            using (KickStart s = new KickStart(reso, mode, flags, device))
            {
                s.Run();
            }
        }

    }
}
