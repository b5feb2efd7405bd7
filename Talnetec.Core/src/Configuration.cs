/*
 * One shared settings object, reached through get(): its fields start at the defaults below, Load
 * overwrites from config.xml the four settings it reads, and ResizeEventHandler keeps viewPort's
 * size in step with the window.
 */
using System.Drawing;
using System.IO;
using System.Xml.Linq;

using OpenTK;

namespace Talnetec.Core
{
    public class Configuration
    {
        /// <summary>
        /// Built by the static initializer, so get() never returns null and every caller shares
        /// these fields.
        /// </summary>
        private static Configuration instance = new Configuration();

        public DisplayDevice Device;
        public DisplayResolution Resolution;
        public bool FullScreen;
        public bool capture;
        public int MotionBlurFrames;
        public int Fsaa;
        public float AspectRatio = 16f / 9f;
        public Rectangle viewPort = new Rectangle(0, 0, 1280, 720);
        public string Launcher = "Launcher.dll";
        public string Music = "music.wav";

        public static Configuration get()
        {
            return instance;
        }

        /// <summary>
        /// Reads the player's settings from config.xml; a setting that is absent keeps its default.
        /// </summary>
        public static void Load()
        {
            if (!Kak.Exists("config.xml"))
            {
                return;
            }
            XElement xml = XElement.Load(new MemoryStream(Kak.Load("config.xml")));
            // A missing element casts to null, so ?? keeps the current value; an element whose
            // text does not parse as bool or int throws FormatException instead.
            instance.Launcher = (string)xml.Element("Launcher") ?? instance.Launcher;
            instance.FullScreen = (bool?)xml.Element("FullScreen") ?? instance.FullScreen;
            instance.Fsaa = (int?)xml.Element("Fsaa") ?? instance.Fsaa;
            instance.MotionBlurFrames = (int?)xml.Element("MotionBlurFrames") ?? instance.MotionBlurFrames;
        }

        /// <summary>
        /// Only the size changes; viewPort's X and Y stay as they were.
        /// </summary>
        public void ResizeEventHandler(object sender, int width, int height)
        {
            viewPort.Width = width;
            viewPort.Height = height;
        }
    }
}
