using System;
using System.IO;

namespace Pelvedor
{
    /// <summary>
    /// Small file helpers over the app's documents folder; relative names are taken from there.
    /// </summary>
    internal static class FileSystem
    {
        internal static string DocumentsFolder
        {
            get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); }
        }

        internal static void WriteTextToFile(string fileName, string text)
        {
            var path = Path.Combine(DocumentsFolder, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text ?? string.Empty);
        }

        internal static void DeleteRecursive(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
