using System.IO;
using System.IO.Compression;

namespace EnergyCostRange.Helpers
{
    public static class ZipUtil
    {
        /// <summary>
        /// Writes dir\zipFileName holding one entry, entryName, with the whole of src (read from
        /// its first byte). An earlier zip of that name is replaced. Returns the zip's path.
        /// </summary>
        public static string ZipFile(Stream src, string dir, string entryName, string zipFileName)
        {
            var zipPath = Path.Combine(dir, zipFileName);
            src.Position = 0;
            using (var file = new FileStream(zipPath, FileMode.Create))
            using (var archive = new ZipArchive(file, ZipArchiveMode.Create))
            using (var entry = archive.CreateEntry(entryName).Open())
            {
                src.CopyTo(entry);
            }
            return zipPath;
        }
    }
}
