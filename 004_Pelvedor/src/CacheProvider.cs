using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Pelvedor
{
    /// <summary>
    /// Keeps values by key in memory and, for serializable values, in a file in the cache folder,
    /// so they outlive a restart.
    /// </summary>
    internal class CacheProvider
    {
        internal static readonly CacheProvider DefaultCacheProvider = new CacheProvider(Path.Combine(Path.GetTempPath(), "Pelvedor", "cache"));

        readonly string folder;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal CacheProvider(string folder)
        {
            this.folder = folder;
        }

        string FileFor(string key)
        {
            return Path.Combine(folder, Uri.EscapeDataString(key) + ".bin");
        }

        internal T Get<T>(string key)
        {
            lock (values)
            {
                if (values.TryGetValue(key, out var value))
                    return value is T ? (T)value : default(T);
            }
            var file = FileFor(key);
            if (!File.Exists(file))
                return default(T);
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    var value = new BinaryFormatter().Deserialize(stream);
                    lock (values)
                        values[key] = value;
                    return value is T ? (T)value : default(T);
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        internal void Set<T>(string key, T value)
        {
            lock (values)
                values[key] = value;
            var file = FileFor(key);
            if (value == null || !typeof(T).IsSerializable && !value.GetType().IsSerializable)
            {
                if (File.Exists(file))
                    File.Delete(file);
                return;
            }
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(file))
                new BinaryFormatter().Serialize(stream, value);
        }

        internal void Clear()
        {
            lock (values)
                values.Clear();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
