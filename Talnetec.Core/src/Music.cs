using System;

using OpenTK.Audio.OpenAL;
using Talnetec.Core.Utils;

namespace Talnetec.Core
{
    /// <summary>
    /// A PCM WAV file played by one OpenAL source; it starts paused.
    /// </summary>
    public class Music
    {
        private int source;
        private TimeSpan length;

        public Music(string name)
        {
            WavReader wav = new WavReader(Kak.Load(name), name);
            ALFormat format = wav.Channels == 1
                ? (wav.Bits == 8 ? ALFormat.Mono8 : ALFormat.Mono16)
                : (wav.Bits == 8 ? ALFormat.Stereo8 : ALFormat.Stereo16);
            length = TimeSpan.FromSeconds((double)wav.Data.Length / (wav.Channels * wav.Bits / 8) / wav.SampleRate);

            int buffer = AL.GenBuffer();
            AL.BufferData(buffer, format, wav.Data, wav.Data.Length, wav.SampleRate);
            source = AL.GenSource();
            AL.Source(source, ALSourcei.Buffer, buffer);
        }

        /// <summary>
        /// The playing position; a seek before the start plays from 0, one past the end finishes
        /// the music.
        /// </summary>
        public TimeSpan Pos
        {
            get
            {
                float seconds;
                AL.GetSource(source, ALSourcef.SecOffset, out seconds);
                return TimeSpan.FromSeconds(seconds);
            }
            set
            {
                if (value >= length)
                {
                    Stop();
                    return;
                }
                AL.Source(source, ALSourcef.SecOffset, (float)Math.Max(0, value.TotalSeconds));
            }
        }

        public float Volume
        {
            set
            {
                AL.Source(source, ALSourcef.Gain, value);
            }
        }

        public bool Pause
        {
            set
            {
                if (value)
                {
                    AL.SourcePause(source);
                }
                else
                {
                    AL.SourcePlay(source);
                }
            }
        }

        /// <summary>
        /// True once the music has played to its end or been stopped.
        /// </summary>
        public bool FinishedPlaying
        {
            get
            {
                return AL.GetSourceState(source) == ALSourceState.Stopped;
            }
        }

        public void Stop()
        {
            AL.SourceStop(source);
        }
    }
}
