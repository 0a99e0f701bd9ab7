using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// Writes and removes whole files of bytes in a folder.
    /// </summary>
    internal static class FilesystemBytesProvider
    {
        /// <summary>
        /// Writes the bytes to the named file in the folder, which is made when missing; returns
        /// the number of bytes written.
        /// </summary>
        internal static int WriteFileToDirectory(string fileName, string directory, byte[] bytes)
        {
            Directory.CreateDirectory(directory);
            bytes = bytes ?? new byte[0];
            File.WriteAllBytes(Path.Combine(directory, fileName), bytes);
            return bytes.Length;
        }

        /// <summary>
        /// Deletes every file in the folder; a missing folder is left alone.
        /// </summary>
        internal static void DeleteFilesFromDirectory(string directory)
        {
            if (!Directory.Exists(directory))
                return;
            foreach (var file in Directory.GetFiles(directory))
                File.Delete(file);
        }
    }
}
