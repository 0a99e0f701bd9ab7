/*
 * Loads and applies translations for the current language through the static L class. Setting
 * Language normalises the code, drops the cached Translations and reloads it through CheckLanguage
 * and Load. Translations keeps the lookup strings in one dictionary, and keeps source texts in
 * three TranslationMaps indexed by the Lang values Cms, File and Memory. Load reads a JSON backup,
 * then reads either an XLIFF entry from a zip in the cache folder or an embedded XLIFF resource,
 * and writes the gathered content back as JSON. The Translate methods record source texts in the
 * Cms map and overwrite them in place when a translation is known. Flattening and replacing the
 * maps happens under synchronizationToken.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using Pelvedor;
using Pelvedor.DataModel;

namespace System
{
    internal static partial class L
    {
        /// <summary>
        /// Guards language and the cached instance; Reset swaps in a new lock object.
        /// </summary>
        static object translationsLock = new object();

        static Translations s;

        /// <summary>
        /// Kept after normalisation by the Language setter, so "pt-BR" is stored as "pt_BR"; null
        /// until first set or after Reset.
        /// </summary>
        static string language;

        internal partial class Translations
        {
            /// <summary>
            /// Locks map flattening and replacement, separately from the static translationsLock.
            /// </summary>
            readonly object synchronizationToken = new object();

            /// <summary>
            /// The lookup table the indexer reads. Keys are XLIFF ids with their first
            /// dot-separated segment removed, or table sources set by ParseTranslationsTable.
            /// </summary>
            Dictionary<string, string> strings = new Dictionary<string, string>();

            partial class TranslationMap : IEnumerable<KeyValuePair<string, string>>
            {
                /// <summary>
                /// id → (key → value); the flat form of an entry is "id.key".
                /// </summary>
                Dictionary<string, Dictionary<string, string>> map = new Dictionary<string, Dictionary<string, string>>();

                int count;

                public int Count
                    {
                        get
                        {
                            return count;
                        }
                        private set
                        {
                            count = value;
                        }
                    }

                /// <summary>
                /// Returns the whole key set of an id, or null for an unknown id.
                /// </summary>
                public Dictionary<string, string> this[string id]
                    {
                        get
                        {
                            if(map.ContainsKey(id))
                                return map[id];

                            return null;
                        }
                    }

                /// <summary>
                /// Null when either the id or the key is unknown; a stored null value also reads
                /// back as null.
                /// </summary>
                public string this[string id, string key]
                    {
                        get
                        {
                            if(map.ContainsKey(id))
                            {
                                var props = map[id];

                                if(props.ContainsKey(key))
                                    return props[key];
                            }

                            return null;
                        }
                    }

                /// <summary>
                /// Records value under id and key; Count counts the id/key pairs.
                /// </summary>
                public void Add(string id, string key, string value)
                {
                    Dictionary<string, string> props;

                    if(!map.TryGetValue(id, out props))
                        map[id] = props = new Dictionary<string, string>();

                    // Count grows only for a new key under the id. Calling Add("a", "name", "X")
                    // twice replaces the value and leaves Count at 1.
                    if(!props.ContainsKey(key))
                        Count++;

                    props[key] = value;
                }

                /// <summary>
                /// Records a translation under a flat key: the part before the first dot is the id,
                /// and a key without a dot goes under the application id "*".
                /// </summary>
                public void Add(string key, string translation)
                {
                    // "home.title.short" gives id "home" and key "title.short"; "title" gives id
                    // "*" and key "title".
                    var dot = key.IndexOf(".");

                    if(dot < 0)
                        Add("*", key, translation);
                    else
                        Add(key.Substring(0, dot), key.Substring(dot + 1), translation);
                }

                /// <summary>
                /// The non-empty values as "id.key" pairs, as Flatten gives them.
                /// </summary>
                public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
                {
                    // A fresh flattened copy is built for each enumeration, so it does not change
                    // while the map changes.
                    var flat = new Dictionary<string, string>();

                    Flatten(flat);

                    return flat.GetEnumerator();
                }

                Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                /// <summary>
                /// Writes into dest and overwrites equal flat keys, so when several maps flatten
                /// into one dictionary the later map wins. Entries with null or empty values are
                /// skipped.
                /// </summary>
                public void Flatten(Dictionary<string, string> dest)
                {
                    foreach(var kvp in map)
                    {
                        var prefix = kvp.Key;

                        foreach(var pair in kvp.Value.Where(entry => !string.IsNullOrEmpty(entry.Value)))
                            dest[prefix + "." + pair.Key] = pair.Value;
                    }
                }
            }

            /// <summary>
            /// Indexed by casting Lang values; assigning a new array empties all three maps at
            /// once.
            /// </summary>
            TranslationMap[] maps = new [] {new TranslationMap(), new TranslationMap(), new TranslationMap()};

            public Translations()
            {
            }

            /// <summary>
            /// Null for a key with no translation, so callers can fall back to their own text.
            /// </summary>
            public string this[string key]
                {
                    get
                    {
                        string str;

                        if(strings.TryGetValue(key, out str))
                            return str;

                        return null;
                    }
                }

            /// <summary>
            /// Only the first row is read and rewritten. Its id column gives the map id, and every
            /// column that is not a system field becomes a key.
            /// </summary>
            public void TranslateCmsContent(DataTable table)
            {
                if(table == null || table.Rows.Count == 0)
                    return;

                var columns = table.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();

                if(columns.Length == 0)
                    return;

                // Bookkeeping columns that are never treated as content.
                var systemfields = new []{
                             "id",
                             "is_singleton",
                             "content_id",
                             "content_sys_name",
                             "Creator",
                             "created",
                             "language",
                             "lastUpdate"};

                var filtered = columns.Where(x => !systemfields.Contains(x)).ToList();

                if(filtered.Count == 0)
                    return;

                // Needs id and content_sys_name columns; indexing a DataRow by an unknown column
                // name throws.
                var id = table.Rows[0]["id"].ToString();

                Log.Debug(table.Rows[0]["content_sys_name"] + " " + id);

                foreach(var part in filtered)
                {
                    var lookup = id + "." + part;

                    var contentvalue = table.Rows[0][part].ToString();

                    // The source text is recorded before any translation replaces it, so the Cms
                    // map keeps the untranslated values.
                    maps[(int)Lang.Cms].Add(id, part, contentvalue);

                    Log.Debug("CONTENT found key: " + lookup);

                    string translation;

                    if(strings.TryGetValue(lookup, out translation))
                    {
                        Log.Debug("CONTENT found translation: " + translation);

                        // The translation is written back into the table in place.
                        table.Rows[0][part] = translation;
                    }
                    else
                        Log.Debug("CONTENT NOT FOUND");
                }
            }

            public void TranslateProperty(AMCustomPropertyItem property)
            {
                if(property == null)
                    return;

                var id = property.Id;

                Log.Debug("PROPERTY TRANSLATE: " + property.Name + ", " + id);

                // All three source texts go into the Cms map before any of them is overwritten.
                // The translations are looked up as id.value, id.description and id.name.
                maps[(int)Lang.Cms].Add(id, "value", property.Value);
                maps[(int)Lang.Cms].Add(id, "description", property.Description);
                maps[(int)Lang.Cms].Add(id, "name", property.Name);

                var lookup = id + ".value";

                if(strings.ContainsKey(lookup))
                    property.Value = strings[lookup];

                lookup = id + ".description";

                if(strings.ContainsKey(lookup))
                    property.Description = strings[lookup];

                lookup = id + ".name";

                if(strings.ContainsKey(lookup))
                    property.Name = strings[lookup];
            }

            public void TranslateFields(ApplicationItem appitem)
            {
                if(appitem == null)
                    return;

                // The application's name and short description use the id "*", so they are looked
                // up as "*.name" and "*.description".
                var id = "*";

                Log.Debug("FIELDS TRANSLATE");

                maps[(int)Lang.Cms].Add(id, "name", appitem.Name);
                maps[(int)Lang.Cms].Add(id, "description", appitem.DescriptionShort);

                var lookup = id + ".name";

                if(strings.ContainsKey(lookup))
                    appitem.Name = strings[lookup];

                lookup = id + ".description";

                if(strings.ContainsKey(lookup))
                    appitem.DescriptionShort = strings[lookup];
            }

            public void LoadFromFile(string filename, ApplicationInfo app)
            {
                Dictionary<string, string>        content = new Dictionary<string, string>();

                // The file name is both the zip path under the cache folder and the first entry
                // name looked for.
                var                               file    = Path.GetFullPath(Path.Combine(Dirs.Cache, filename));

                lock(synchronizationToken)
                {
                    // The Cms and File maps are flattened before parsing; File wins on equal keys
                    // because it is flattened second.
                    maps[(int)Lang.Cms].Flatten(content);
                    maps[(int)Lang.File].Flatten(content);
                }

                Log.Debug(L.S["loading-translations"], filename);

                using(var zf = new ZipFile(file))
                {
                    // Entries are tried in this order: the one named like the file, then en.xliff,
                    // then the first entry in the archive. An empty archive ends the load with
                    // nothing read.
                    var entry = zf.GetEntry(filename);

                    if(entry == null)
                    {
                        entry = zf.GetEntry("en.xliff");

                        if (entry == null)
                            entry = zf.GetEntries().FirstOrDefault();
                    }

                    if (entry == null)
                        return;

                    zf.GetInputStream(entry).WithReader(reader =>
                            {
                                var xml = new XmlDocument();

                                // With no resolver, external DTDs and entities named in the XLIFF
                                // are not fetched.
                                xml.XmlResolver = null;
                                xml.Load(reader);

                                // Selects every trans-unit in the document, however deeply it is
                                // nested.
                                var nodes = xml.SelectNodes("//trans-unit");

                                foreach(XmlNode node in nodes)
                                {
                                    var attributes = node.Attributes;
                                    // Each trans-unit needs an id attribute; units without a
                                    // target element are skipped.
                                    var source = attributes["id"].Value;
                                    var target = node["target"];

                                    if(target == null)
                                        continue;

                                    var translation = target.InnerText;

                                    Log.Debug(L.S["translation-added"], source, translation);

                                    // The id part before the first dot is dropped, so "app.save"
                                    // is stored as "save". An id without a dot is kept whole
                                    // because IndexOf gives -1. A later unit with the same key
                                    // overwrites an earlier one.
                                    strings[source.Substring(source.IndexOf(".") + 1)] = translation;
                                }
                            });
                }

                lock(synchronizationToken)
                    if (maps[(int)Lang.Cms].Count > 0 && content.Count > 0)
                {
                    Log.Warning(L.S["content-translations"], maps[(int)Lang.Cms].Count, content.Count);
                    maps[(int)Lang.File].Flatten(content);
                    Dirs.Application.WriteFileAsJson(app.backupFile, Lang.File, content);
                    maps = new [] {new TranslationMap(), new TranslationMap(), new TranslationMap()};
                }
            }

            public void ParseTranslationsTable(DataTable translations, string language, string fallback)
            {
                if(translations == null || translations.Rows.Count == 0)
                    return;

                Log.Debug("PARSING TRANSLATIONS TABLE");

                Dictionary<string, string>        content    = new Dictionary<string, string>();

                // The application's backup name with a cms_ prefix, passed on to WriteFileAsJson.
                object                            backupFile = "cms_" + ApplicationInfo.Current.backupFile;
                string[]                          columns    = translations.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();

                // lang holds a comma-separated list such as "en,nl". Matching is exact, so "en"
                // does not match "en_GB".
                var                               current    = translations.Rows.Cast<DataRow>()
                    .Where(dr => (dr["lang"] as string).Split(',').Contains(language))
                    .Select(x => x.ItemArray.Select(y => y.ToString()).ToArray())
                    .ToList();

                var                               fellback   = translations.Rows.Cast<DataRow>()
                    .Where(dr => (dr["lang"] as string).Split(',').Contains(fallback))
                    .Select(x => x.ItemArray.Select(y => y.ToString()).ToArray())
                    .ToList();

                // Rows listed for more than one language.
                var                               multi      = translations.Rows.Cast<DataRow>()
                    .Where(dr => (dr["lang"] as string).Split(',').Length > 1)
                    .Select(x => x.ItemArray.Select(y => y.ToString()).ToArray())
                    .ToList();

                lock(synchronizationToken)
                {
                    maps[(int)Lang.Cms].Flatten(content);
                    maps[(int)Lang.File].Flatten(content);
                }

                // When the language has rows, here takes those rows, and missing lists the
                // fallback indexes whose first column matches none of them. Otherwise the fallback
                // rows are used and missing is empty. For example, current keys {a, b} and
                // fallback keys [a, c, d] give missing [1, 2].
                var (here, missing) = current.Any()
                    ? (current, fellback.Select((v, i) => (v: v, i: i)).Where(entry => current.FirstOrDefault(x => x[0] == entry.v[0]) == null).Select(entry => entry.i).ToList())
                    : (fellback, new List<int>());

                // s and l are found by column name, while row[0] and row[1] are read by position.
                int                               s          = Array.IndexOf(columns, "text"),
                    l          = Array.IndexOf(columns, "lang");

                Task.Run(() =>
                        {
                            var missingEntries = missing.Select(index =>
                                    {
                                        Log.Debug("TRANSLATING: " + here[index][0] + " to '" + language + "'", "fixlang");
                                        return here[index];
                                    })
                                .ToArray();

                            if(missingEntries.Any())
                                Log.Debug("TEST: " + string.Join("\n", missingEntries.Select(x => string.Join(", ", x))));
                        });

                foreach(var row in here)
                {
                    var source = row[s];
                    var languages = row[l];

                    // Rows listed for several languages are skipped here; they are read only
                    // through the multi list.
                    if(languages.Split(',').Length > 1)
                        continue;

                    // Multi rows with the same source supply texts for other languages.
                    var multies = multi.Where(m => m[s] == source).ToArray();

                    if(multies.Length > 0)
                    {
                        var saved = false;
                        var lngs = languages.Split(',');

                        // languages holds one code here, so the loop runs once. A code equal to
                        // language makes the text live. Any other code, as when here came from the
                        // fallback rows, puts the first multi row's text only into content under
                        // source.translation.code.
                        for(var i = 0; i < lngs.Length; ++i)
                        {
                            var lng = lngs[i];

                            if(lng == language)
                            {
                                strings[source] = row[1];
                                saved = true;
                            }
                            else
                            {
                                // Appends the code to a comma list: first "de", then "de,fr".
                                content[source + ".languages"] = (content.ContainsKey(source + ".languages") ? content[source + ".languages"] + "," : "") + lng;

                                content[source + ".translation." + lng] = multies[i][1];
                                content[source + ".source." + lng] = lng;
                            }
                        }

                        // Uses a "*."-prefixed entry for this source key when one exists.
                        if (!saved && strings.TryGetValue("*." + source, out var starred))
                            strings[source] = starred;

                        continue;
                    }

                    // Single-language rows without multi siblings are both recorded and made live,
                    // so fallback rows become live text when the language has no rows.
                    content[source + ".translation." + language] = row[1];

                    strings[source] = row[1];
                }

                Log.Debug(L.S["found-content-translations"], content.Count);

                // Written once after all rows, holding the flattened Cms and File sources plus the
                // new per-language entries.
                Dirs.Application.WriteFileAsJson(backupFile, Lang.File, content);

                // All three maps are emptied afterwards, so the next Flatten starts from nothing.
                lock(synchronizationToken)
                    maps = new [] {new TranslationMap(), new TranslationMap(), new TranslationMap()};
            }

            /// <summary>
            /// The first pass tries langCode, falling back to "en" when that resource is missing;
            /// the loop stops once a resource has been loaded.
            /// </summary>
            public void LoadEmbedded(string langCode)
            {
                // Counts passes; with the break statements the loop never runs more than twice.
                int    i       = 0;
                string current = null;
                string xliff   = null;

                do
                {
                    xliff = langCode;

                    var asm = Assembly.GetExecutingAssembly();

                    if(asm == null)
                        return;

                    // With langCode "nl", translations_nl.xliff is tried first and then
                    // translations_en.xliff. If neither exists, the method ends having loaded
                    // nothing.
                    var embedded = asm.GetManifestResourceStream("translations_" + xliff + ".xliff");

                    if(embedded == null)
                    {
                        if(i > 0)
                            break;

                        // Only the first pass falls back to English.
                        if(i == 0)
                            xliff = "en";                        // TRY TO LOAD UK (ENGLISH)

                        asm = Assembly.GetExecutingAssembly();

                        if(asm == null)
                            break;

                        embedded = asm.GetManifestResourceStream("translations_" + xliff + ".xliff");

                        if(embedded == null)
                            break;
                    }

                    // Records the code actually loaded, which is what ends the loop.
                    current = xliff;

                    using(embedded)
                        embedded.ReadWithReader(reader =>
                                {
                                    var xml = new XmlDocument();

                                    xml.XmlResolver = null;
                                    xml.Load(reader);

                                    var nodes = xml.SelectNodes("//trans-unit");

                                    foreach(XmlNode node in nodes)
                                    {
                                        var attributes = node.Attributes;
                                        var source = attributes["id"].Value;
                                        var target = node["target"];

                                        if(target == null)
                                            continue;

                                        var translation = target.InnerText;

                                        Log.Debug("Translation: '{0}' to '{1}'", source, translation);

                                        // Embedded translations overwrite any strings already held
                                        // under the same key.
                                        strings[source.Substring(source.IndexOf(".") + 1)] = translation;
                                    }
                                });
                } while(current == null && ++i < 2);
            }

            public void Load(string langCode)
            {
                Dictionary<string, string>			 content = new Dictionary<string, string>();
                string                               xliff   = langCode;

                var                                  appInfo = ApplicationInfo.Current;
                bool                                 loaded  = false;
                // Combines the application id and the requested code, so id 42 and "nl" give
                // cms_42_nl.json.
                object                               backup  = "cms_" + appInfo.Id + "_" + xliff + ".json";

                var path = Dirs.Application.Combine(backup.ToString());

                // Parses the backup file when it exists; otherwise the else branch reads it.
                var translationsFile = File.Exists(path) ? JObject.Parse(Dirs.GetFileAsText(path)) : null;

                if(translationsFile != null)
                {
                    translationsFile.Properties().ToList().ForEach(prop =>
                        {
                            // Each property value is kept as its string form.
                            content.Add(prop.Name, prop.Value.ToString());
                            Log.Debug("T: " + prop.Name + ": " + prop.Value.ToString());
                        });
                }
                else
                    Dirs.Application.ReadFileFromJson(backup, reader: json =>
                            {
                                // Replaces content with whatever the reader callback supplies; if
                                // the callback never runs, content stays empty.
                                content = json.ToObject<Dictionary<string, string>>();
                            });

                // When a translation file name is set, the zip route is used and the Memory/File
                // merge below is skipped.
                if(appInfo.TranslationFilename != null)
                    LoadFromFile(appInfo.TranslationFilename, appInfo);
                else
                {
                    var asm = Assembly.GetExecutingAssembly();

                    if (asm != null)
                    {
                        // Unlike LoadEmbedded there is no English fallback; if this resource does
                        // not exist, strings is left as it was.
                        var embedded = asm.GetManifestResourceStream("translations_" + xliff + ".xliff");

                        if(embedded != null)
                            using(embedded)
                                embedded.WithReader(reader =>
                                        {
                                            var xml = new XmlDocument();

                                            xml.XmlResolver = null;
                                            xml.Load(reader);

                                            var nodes = xml.SelectNodes("//trans-unit");

                                            foreach(XmlNode node in nodes)
                                            {
                                                var attributes = node.Attributes;
                                                var source = attributes["id"].Value;
                                                var target = node["target"];

                                                if(target == null)
                                                    continue;

                                                var translation = target.InnerText;

                                                Log.Debug(L.S["translation"], source, translation);

                                                strings[source.Substring(source.IndexOf(".") + 1)] = translation;
                                            }
                                        });
                    }

                    // Merges the Memory map when it holds anything, and the File map otherwise.
                    lock(synchronizationToken)
                        content.Merge(maps[(int)Lang.Memory].Count > 0
                                      ? maps[(int)Lang.Memory]
                                      : maps[(int)Lang.File]);
                }

                // An empty content writes no backup.
                if(content.Count > 0)
                {
                    Log.Debug(L.S["writing-backup"], backup);
                    // The backup name already starts with "cms_", so it is written as is, where
                    // the read above looks for it.
                    Dirs.Application.WriteFileAsJson(backup, Lang.File, content);
                }
            }

            /// <summary>
            /// Records the pair in the Memory map by flat key, so "home.title" goes under id
            /// "home". When no translation file is set, Load merges that map into the backup.
            /// </summary>
            public void Add(string key, string translation)
            {
                Log.Debug("ADDING missing memory: " + key + ", value: " + translation);
                maps[(int)Lang.Memory].Add(key, translation);
            }
        }

        /// <summary>
        /// Drops the cached Translations and the language, and puts a new object in as the lock. S
        /// then hands out a fresh empty instance until Language is set again.
        /// </summary>
        internal static void Reset()
        {
            translationsLock =
                new object();
            s = null;
            language = null;
        }

        internal static string Language
        {
            set
            {
                // Dashes become underscores and quotes and parentheses are removed: "en-GB"
                // becomes "en_GB" and "(nl)" becomes "nl". A null value throws here.
                value = value.Replace("-", "_").Replace("\"", "")
                        .Replace("(", "").Replace(")", "");

                lock(translationsLock)
                    if(value != language)
                    {
                        language = value;
                        s = null;
                        CheckLanguage();
                    }
            }
        }

        static void CheckLanguage()
        {
            Translations lt;

            // Only reading the cached instance is locked; Load runs after the lock is released, so
            // file reads do not hold translationsLock.
            lock(translationsLock)
                lt = s;

            if(lt == null)
                s = lt = new Translations();

            lt.Load(language);
        }

        /// <summary>
        /// When nothing is cached, a new empty Translations is returned each time and not stored,
        /// so lookups through it give null.
        /// </summary>
        internal static Translations S => s ?? new Translations();
    }
}
