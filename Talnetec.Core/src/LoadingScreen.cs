using System;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
    /// <summary>
    /// Shown while Core.LoadScript runs: at each step it names what loads, draws a progress bar,
    /// swaps and lets the window process its events, through the callbacks.
    /// </summary>
    public class LoadingScreen
    {
        private static LoadingScreen current;

        public event EventHandler<EventArgs> ProcessEventsCallback;
        public event EventHandler<EventArgs> SwapBuffersCallback;
        public event EventHandler<InfoStringEventArgs> InfoStringCallback;

        public LoadingScreen()
        {
            current = this;
        }

        public void DoneLoading()
        {
            current = null;
        }

        /// <summary>
        /// Reports a step to the loading screen being shown, if any; done runs from 0 to 1.
        /// </summary>
        internal static void Report(string info, float done)
        {
            if (current == null)
            {
                return;
            }
            current.InfoStringCallback?.Invoke(current, new InfoStringEventArgs(info));
            GL.Clear(ClearBufferMask.ColorBufferBit);
            GL.Disable(EnableCap.Texture2D);
            GL.Color4(1f, 1f, 1f, 1f);
            GL.Rect(-400, -10, -400 + 800 * done, 10);
            current.SwapBuffersCallback?.Invoke(current, EventArgs.Empty);
            current.ProcessEventsCallback?.Invoke(current, EventArgs.Empty);
        }
    }
}
