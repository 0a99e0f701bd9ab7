/*
 * Resolves file paths against the app's installation folder, checks for files and deletes files
 * and folders. A rooted path is used as is, while a relative one is joined to the installation
 * path before the existence check. Deletions share one static lock, so the existence check and the
 * delete that follows it are not interleaved with another deletion through this class.
 */
using System;
using System.IO;
using System.Security.Cryptography;


using Pelvedor;

#pragma warning disable 0618
#pragma warning disable 1591

namespace Pelvedor
{
    static class FileManager
    {
        const int MAX_BACKUP_LEVEL = 2;

        /// <summary>
        /// In this class it guards DeleteFile and DeleteDirectory; FileExists does not take it.
        /// </summary>
        static object fileLock = new object();
       
        static string[] UserBound = new string[]
        {
            "userdata",
            "messages",
            "searcharray",
            "searchentries",
            "useractions",
            "useractionarray"
        };
        

     
        internal static void CycleFile(string path, int levels, string newbackup = null)
        {
        }
        internal static void DeleteBlob(ApplicationInfo app, string wildcard)
        {
        }

        internal static void DeleteBlob(ApplicationInfo app, string wildcard, params string[] filesToExclude)
        {
        }

        internal static void DeleteSingleBlob(ApplicationInfo app, string name)
        {
        }

        internal static void LoadBlob(ApplicationInfo app, string name, Action<string> readData)
        {
        }


        internal static void RestoreFile(string filename)
        {
        }

        internal static void AppendBlob(ApplicationInfo app, string name, 
            Action<string> writeData,
            Action<string> createData = null)
        {
        }

        internal static void SaveEncryptedBlob(ApplicationInfo app, string name, CoffeeEncryption crypto, MemoryStream plainStream)
        {
        }

        internal static void SaveBlob(ApplicationInfo app, string name, Action<string> writeData, bool backup = false)
        {
        }

        internal static void SaveBlob(ApplicationInfo app, string name, byte[] data, bool backup = false)
        {
        }

        internal static void MergeContents(DirectoryInfo source, DirectoryInfo target, bool overwrite = true)
        {
        }

        internal static void LoadEncryptedBlob(ApplicationInfo app, string name, CoffeeEncryption crypto, MemoryStream plainStream)
        {
        }

        internal static void EnsureDataFolderFormat()
        {
        }

        internal static void DeleteWhenExists(string path)
        {
        }

        internal static void PerformOperation(Action operation)
        {
        }

        internal static void CollapseSingleDirectories(string folder, bool recursive = false)
        {
        }

        /// <summary>
        /// A relative path is taken from the installation folder.
        /// </summary>
        internal static string GetAbsoluteFilePath(string path)
        {
            // Example: with installation path "/app", "data/x.json" becomes "/app/data/x.json",
            // while "/tmp/x.json" stays unchanged.
            return Path.IsPathRooted(path) ? path : Path.Combine(Services.ContextService.Context.InstallationPath, path);
        }

        internal static bool FileExists(string path)
        {
            return File.Exists(GetAbsoluteFilePath(path));
        }

        internal static void DeleteFile(string path)
        {
            // The path is used as given, not through GetAbsoluteFilePath, so a relative path is
            // taken from the process's current directory rather than the installation folder.
            lock (fileLock)
            {
                // A missing file is left alone, so deleting the same path twice does nothing the
                // second time.
                if (File.Exists(path))
                    File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        internal static void DeleteDirectory(string path)
        {
            lock (fileLock)
            {
                // The recursive flag removes all files and subfolders; the Exists check keeps a
                // missing folder from raising DirectoryNotFoundException.
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
        }

    }
}
