/*
 * The choice of source is static state: OpenKakFile must run before Exists, Load or Extract touch
 * the archive, and LoadOnlyFromKak is read again at each call.
 */
using System.IO;
using System.IO.Compression;

namespace Talnetec.Core
{
    /// <summary>
    /// Every file of a demo is read here: from the open .kak archive (a zip file) when
    /// LoadOnlyFromKak is set, else from DemoDir.
    /// </summary>
    public static class Kak
    {
        public static string DemoDir = ".";
        public static bool LoadOnlyFromKak = false;
        private static ZipArchive archive;

        public static void OpenKakFile(string path)
        {
            archive = ZipFile.OpenRead(path);
        }

        public static void Extract(string dir)
        {
            archive.ExtractToDirectory(dir);
        }

        public static bool Exists(string name)
        {
            // In the archive, name must match an entry's own path; on disk, name is taken relative
            // to DemoDir.
            return LoadOnlyFromKak ? archive.GetEntry(name) != null : File.Exists(Path.Combine(DemoDir, name));
        }

        public static byte[] Load(string name)
        {
            // Checking first turns a missing file into an Error that names it.
            if (!Exists(name))
            {
                throw new Error("file not found : " + name);
            }
            if (!LoadOnlyFromKak)
            {
                return File.ReadAllBytes(Path.Combine(DemoDir, name));
            }
            using (Stream entry = archive.GetEntry(name).Open())
            {
                // The entry is copied out whole, so callers get a plain byte array and the entry
                // stream closes at once.
                MemoryStream bytes = new MemoryStream();
                entry.CopyTo(bytes);
                return bytes.ToArray();
            }
        }
    }
}
