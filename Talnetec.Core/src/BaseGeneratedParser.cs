using System;

namespace Talnetec.Core
{
    /// <summary>
    /// An effect parameter's expression in x, y, z and t, compiled into a part's dll.
    /// </summary>
    public abstract class BaseGeneratedParser
    {
        public float x;
        public float y;
        public float z;
        public float t;
        public const double pi = Math.PI;

        public double s(double angle)
        {
            return Math.Sin(angle);
        }

        public double c(double angle)
        {
            return Math.Cos(angle);
        }

        public abstract float Calculate();
    }
}
