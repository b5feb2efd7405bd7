using System.Collections.Generic;

using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
    /// <summary>
    /// A quad, textured when the script names an image, shown from Start to End (seconds of the
    /// music). Its parameters are numbers or parsers, in the units of a 1280x720 screen whose
    /// centre is 0,0 and whose y goes up; the angle is in degrees.
    /// </summary>
    public class Effect
    {
        public static readonly Dictionary<string, float> Defaults = new Dictionary<string, float>
        {
            { "posX", 0 }, { "posY", 0 }, { "width", 1280 }, { "height", 720 }, { "angle", 0 }, { "alpha", 1 }
        };

        public double Start;
        public double End;
        public float x;
        public float y;
        public float z;
        public int Texture;
        public Dictionary<string, BaseGeneratedParser> Parameters = new Dictionary<string, BaseGeneratedParser>();

        /// <summary>
        /// A parameter's value at a time of the music; its parser gets t in seconds since the
        /// effect's start.
        /// </summary>
        public float Value(string name, double seconds)
        {
            BaseGeneratedParser parser = Parameters[name];
            parser.x = x;
            parser.y = y;
            parser.z = z;
            parser.t = (float)(seconds - Start);
            return parser.Calculate();
        }

        public void Draw(double seconds)
        {
            if (Texture == 0)
            {
                GL.Disable(EnableCap.Texture2D);
            }
            else
            {
                GL.Enable(EnableCap.Texture2D);
                GL.BindTexture(TextureTarget.Texture2D, Texture);
            }
            GL.Color4(1f, 1f, 1f, Value("alpha", seconds));
            GL.PushMatrix();
            GL.Translate(Value("posX", seconds), Value("posY", seconds), 0);
            GL.Rotate(Value("angle", seconds), 0, 0, 1);
            GL.Scale(Value("width", seconds) / 2, Value("height", seconds) / 2, 1);
            GL.Begin(PrimitiveType.Quads);
            GL.TexCoord2(0, 1);
            GL.Vertex2(-1, -1);
            GL.TexCoord2(1, 1);
            GL.Vertex2(1, -1);
            GL.TexCoord2(1, 0);
            GL.Vertex2(1, 1);
            GL.TexCoord2(0, 0);
            GL.Vertex2(-1, 1);
            GL.End();
            GL.PopMatrix();
        }
    }

    /// <summary>
    /// A parameter that the script gives as a number.
    /// </summary>
    internal class Number : BaseGeneratedParser
    {
        private float value;

        public Number(float value)
        {
            this.value = value;
        }

        public override float Calculate()
        {
            return value;
        }
    }
}
