using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pelvedor.Xamarin
{
    /// <summary>
    /// Unpacks text that was packed as base64 of gzip- or zip-compressed UTF-8. Text that is not
    /// packed (plain XML, e.g. after extension events were spliced in) comes back as it is.
    /// </summary>
    internal class ZipLibrary
    {
        internal string UnZip(string packed)
        {
            if (string.IsNullOrEmpty(packed))
                return packed;
            var trimmed = packed.Trim();
            if (trimmed.StartsWith("<", StringComparison.Ordinal))
                return packed;

            byte[] data;
            try
            {
                data = Convert.FromBase64String(trimmed);
            }
            catch (FormatException)
            {
                return packed;
            }

            if (data.Length > 2 && data[0] == 0x1F && data[1] == 0x8B)
            {
                using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var reader = new StreamReader(input, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            if (data.Length > 4 && data[0] == (byte)'P' && data[1] == (byte)'K')
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(data)))
                {
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                    {
                        if (!entry.IsFile)
                            continue;
                        using (var reader = new StreamReader(zip.GetInputStream(entry), Encoding.UTF8))
                            return reader.ReadToEnd();
                    }
                }
                return string.Empty;
            }
            return Encoding.UTF8.GetString(data);
        }
    }
}
