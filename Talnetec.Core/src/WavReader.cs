/*
 * Walks the RIFF chunks of a WAV file in memory, taking the format from "fmt " and stopping at the
 * first "data" chunk, whose bytes become Data. A truncated file ends the walk quietly, and the
 * final check turns anything unusable into an Error naming the file.
 */
using System.IO;
using System.Text;

namespace Talnetec.Core.Utils
{
    /// <summary>
    /// Reads the samples and format of a PCM WAV file of one or two channels, 8 or 16 bits.
    /// </summary>
    public class WavReader
    {
        public int Channels;
        public int Bits;
        public int SampleRate;
        public byte[] Data;

        public WavReader(byte[] file, string name)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(file), Encoding.ASCII);
            try
            {
                // The RIFF size is only checked to be positive; && stops reading at the first
                // mismatch.
                bool pcm = new string(reader.ReadChars(4)) == "RIFF" && reader.ReadInt32() > 0 && new string(reader.ReadChars(4)) == "WAVE";
                while (pcm && Data == null)
                {
                    string chunk = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    if (chunk == "fmt ")
                    {
                        // Format code 1 is integer PCM; any other code ends the loop with pcm
                        // false.
                        pcm = reader.ReadInt16() == 1;
                        Channels = reader.ReadInt16();
                        SampleRate = reader.ReadInt32();
                        // Skips the byte rate (4 bytes) and block align (2 bytes).
                        reader.ReadBytes(6);
                        Bits = reader.ReadInt16();
                        // Leaves any extra bytes of a longer fmt chunk, for example 18 - 16 = 2,
                        // to be skipped below.
                        size -= 16;
                    }
                    else if (chunk == "data")
                    {
                        Data = reader.ReadBytes(size);
                        size = 0;
                    }
                    // Chunks are padded to an even size.
                    reader.ReadBytes(size + (size & 1));
                }
            }
            catch (EndOfStreamException)
            {
            }
            // Also rejects a data chunk met before any "fmt ", where Channels and Bits are still
            // 0.
            if (Data == null || Channels < 1 || Channels > 2 || (Bits != 8 && Bits != 16))
            {
                throw new Error("not a PCM WAV file : " + name);
            }
        }
    }
}
