/*
 * Carries the text of a loading step to InfoStringCallback handlers.
 */
using System;

namespace Talnetec.Core
{
    public class InfoStringEventArgs : EventArgs
    {
        public string Info { get; private set; }

        public InfoStringEventArgs(string info)
        {
            Info = info;
        }
    }
}
