using System;
using System.Collections.Generic;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
    public class EffectManager
    {
        public List<Effect> Effects = new List<Effect>();

        /// <summary>
        /// Clears, then draws in script order each effect whose start &lt;= time &lt; end.
        /// </summary>
        public void Draw(TimeSpan time)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit);
            foreach (Effect effect in Effects)
            {
                if (effect.Start <= time.TotalSeconds && time.TotalSeconds < effect.End)
                {
                    effect.Draw(time.TotalSeconds);
                }
            }
        }
    }
}
