/*
 * Gives a named trace source that passes messages of every level to the console.
 */
using System.Diagnostics;

namespace Talnetec.Core
{
    public static class Logger
    {
        public static TraceSource get(string name)
        {
            TraceSource source = new TraceSource(name, SourceLevels.All);
            source.Listeners.Add(new ConsoleTraceListener());
            return source;
        }
    }
}
