/*
 * Unpacks a zip archive from a stream into a folder, writing each file entry to disk and setting
 * its modification time. Extract is ExtractWithOffset with a zero offset. The offset is added to
 * each entry's stored time through SollevanCalendar.AddOffset before it is set on the file.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Pelvedor
{
    class ZipUtils
    {
        internal static void Extract(Stream stream, string extractDir, bool deleteIfExists = true)
        {
            ExtractWithOffset(stream, extractDir, new TimeSpan(0), deleteIfExists);
        }

        internal static void ExtractWithOffset(Stream stream, string extractDir, TimeSpan creationOffset, bool deleteIfExists = true)
        {
            // Elaborate extraction mechanism for the zipped files in extractDir
            var zip = new ZipFile(stream);

            // Resolves the target to an absolute path ending in a separator, so the prefix check
            // below cannot match a sibling folder such as "out2" when the target is "out". An
            // empty or null target means the current folder.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(extractDir) ? "." : extractDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                baseDir += Path.DirectorySeparatorChar;

            foreach (ZipEntry entry in zip)
            {
                // Entry could be a folder: we want folders to be created by themselves, and traverse all files in the zip.
                if (entry.Name == null || !entry.IsFile)
                    continue;

                // Entry names with ".." segments can resolve outside baseDir; the next check skips
                // those.
                string filePath = Path.Combine(extractDir, entry.Name);

                // Only write entries that resolve to a location inside extractDir.
                if (!Path.GetFullPath(filePath).StartsWith(baseDir, StringComparison.Ordinal))
                    continue;

                // With deleteIfExists false, File.Create below still overwrites an existing file,
                // so the flag only controls this explicit delete.
                if (deleteIfExists)
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }

                // Creates any missing parent folders, because folder entries are skipped above and
                // files may sit in nested paths.
                string directory = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // A fresh 2 KB copy buffer for each entry.
                var buffer = new byte[2048];
                using (var entryStream = zip.GetInputStream(entry))
                {
                    using (var diskStream = File.Create(filePath))
                    {
                        StreamUtils.Copy(entryStream, diskStream, buffer);

                        diskStream.Close();
                    }
                }

                if (entry.DateTime != null)
                {
                    // Sets the file's last write time to the entry's stored time shifted by
                    // creationOffset.
                    File.SetLastWriteTime(filePath, SollevanCalendar.AddOffset(entry.DateTime, creationOffset));
                }
            }
        }
    }
}
