/*
 * Starts the engine in three steps: Init opens audio and the music named by the configuration,
 * InitAfterGLContextCreation sets blending and a fixed orthographic projection once a GL context
 * exists, and LoadScript turns the script's effect elements into an EffectManager. The public
 * fields hold what these steps create, for callers to read afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using OpenTK.Audio;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace Talnetec.Core
{
    public static class Core
    {
        public static KeyboardDevice KeyboardDevice;
        public static Music Music;
        public static EffectManager EffectManager;
        private static AudioContext audio;

        /// <summary>
        /// Opens the sound device and loads the configured music, paused.
        /// </summary>
        public static void Init()
        {
            audio = new AudioContext();
            Music = new Music(Configuration.get().Music);
        }

        /// <summary>
        /// Alpha blending, and a projection whose units are those of a 1280x720 screen centred on 0,0.
        /// </summary>
        public static void InitAfterGLContextCreation()
        {
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Matches Effect's units: x runs from -640 to 640 and y from -360 to 360, so a quad of
            // the default 1280x720 fills the view whatever the window's pixel size.
            GL.Ortho(-640, 640, -360, 360, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
        }

        /// <summary>
        /// Builds the script's effects in order, with their images and parser dlls, reporting each
        /// file to the loading screen.
        /// </summary>
        public static void LoadScript(string name)
        {
            XElement[] elements = XElement.Load(new MemoryStream(Kak.Load(name))).Elements("effect").ToArray();
            // Replaced only after the script has been read and parsed, so a missing or malformed
            // script leaves the previous EffectManager in place.
            EffectManager = new EffectManager();
            foreach (XElement element in elements)
            {
                // The fraction of effects already added; with 4 effects, the third reports 2 / 4 =
                // 0.5.
                float done = (float)EffectManager.Effects.Count / elements.Length;
                // Casting a missing start or end to double throws, while x, y and z default to 0.
                Effect effect = new Effect
                {
                    Start = (double)element.Attribute("start"),
                    End = (double)element.Attribute("end"),
                    x = (float?)element.Attribute("x") ?? 0,
                    y = (float?)element.Attribute("y") ?? 0,
                    z = (float?)element.Attribute("z") ?? 0,
                };
                string image = (string)element.Attribute("image");
                if (image != null)
                {
                    LoadingScreen.Report("loading " + image, done);
                    effect.Texture = TextureManager.Load(image);
                }
                foreach (var parameter in Effect.Defaults)
                {
                    string value = (string)element.Attribute(parameter.Key);
                    float number = parameter.Value;
                    // A missing attribute takes the default, and text parsed with the invariant
                    // culture ("7.5", not "7,5") becomes a constant; any other text is taken as a
                    // dll name.
                    if (value == null || float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        effect.Parameters[parameter.Key] = new Number(number);
                        continue;
                    }
                    LoadingScreen.Report("loading " + value, done);
                    // The first type deriving from BaseGeneratedParser is used, and First throws
                    // if there is none; each effect gets its own instance, because Value writes x,
                    // y, z and t into it.
                    Type type = Util.LoadAssembly(value).GetTypes().First(t => t.IsSubclassOf(typeof(BaseGeneratedParser)));
                    effect.Parameters[parameter.Key] = (BaseGeneratedParser)Activator.CreateInstance(type);
                }
                EffectManager.Effects.Add(effect);
            }
            // Fills the bar once every effect is in.
            LoadingScreen.Report("loaded " + name, 1);
        }
    }
}
