/*
 * Exception for the engine's own failures; the second form keeps an inner exception's message and
 * cause.
 */
using System;

namespace Talnetec.Core
{
    public class Error : Exception
    {
        public Error(string message)
            : base(message)
        {
        }

        public Error(Exception inner)
            : base(inner.Message, inner)
        {
        }
    }
}
