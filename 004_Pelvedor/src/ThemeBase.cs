/*
 * Keeps an app's theme in static dictionaries that every ThemeBase instance shares: colours,
 * images, fonts, padding and alignment, keyed by name. allItems holds every key and is the lock
 * for all of them. Load parses theme XML into a ThemeInfo and files each entry through SetValue or
 * SetFont by its key suffix, and Save writes the dictionaries back to theme.xml. Readers use
 * PickExactKey for one key, or PickExactPairKey, which tries the current item's prefix, then the
 * widget prefix, then the bare key. Only CurrentItemKey and the cached Colors and Fonts lookups
 * belong to an instance, so a change is seen by all instances but only the changing one drops or
 * updates its cache.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Pelvedor.IoC;


namespace Pelvedor
{
	[Foundation.Preserve (AllMembers = true)]
	partial class ThemeBase
	{
		/// <summary>
		/// Keys keep their suffix, e.g. "Title_color", which the Colors lookup strips.
		/// </summary>
		static Dictionary<string, string> colors = new Dictionary<string, string>();
		static Dictionary<string, string> images = new Dictionary<string, string>();
		static Dictionary<string, string> fonts = new Dictionary<string, string>();
		static Dictionary<string, string> padding = new Dictionary<string, string>();
		static Dictionary<string, string> alignment = new Dictionary<string, string>();


		/// <summary>
		/// Every stored key of any kind, read by PickExactKey and PickExactPairKey; also the object
		/// all the dictionaries are locked on.
		/// </summary>
		static Dictionary<string, string> allItems = new Dictionary<string, string>();

		/// <summary>
		/// Parent and key of the current item joined by "_", e.g. "home_news"; null until
		/// UpdateCurrentAppItem runs, which PickExactPairKey needs for a non-empty image key.
		/// </summary>
		string CurrentItemKey;

		static ThemeInfo activeTheme;
		public static ThemeInfo ActiveTheme{ 
			set { activeTheme = value; }
		}

		/// <summary>
		/// While false, Load only records the parsed theme as active and sets this, without
		/// applying its values; later loads apply them unless the flag is cleared again through
		/// DidLoadDesignerTheme.
		/// </summary>
		static bool didLoadDesignerTheme;
		internal static bool DidLoadDesignerTheme {
			set{ didLoadDesignerTheme = value;}
		}



		public ThemeBase()
		{
		}

		StringLookup<string> imageLookup;
		StringLookup<string> fontLookup;
		StringLookup<UIKit.UIColor> colorLookup;

		/// <summary>
		/// Image names as looked up by the screens; filled as they are resolved.
		/// </summary>
		public StringLookup<string> Images {
			get { return imageLookup; }
			set { imageLookup = value; }
		}

		/// <summary>
		/// Font names by key ("Default" for the app's font): the fonts loaded (a theme's Fonts)
		/// on first use; SetFont of the theme adds to it.
		/// </summary>
		public StringLookup<string> Fonts {
			get {
				// Built once per instance from the shared fonts; later SetFont calls on this
				// instance update it in place.
				if (fontLookup == null) {
					var lookup = new StringLookup<string> ();
					lock (allItems) {
						foreach (var entry in fonts)
							lookup.Add (entry.Key, entry.Value);
					}
					fontLookup = lookup;
				}
				return fontLookup;
			}
			set { fontLookup = value; }
		}

		/// <summary>
		/// The theme's colours by name: a value stored as "TitleColor_color" (or "TitleColor") is
		/// found as "TitleColor". Built from the loaded values on first use, and again after any
		/// colour changes.
		/// </summary>
		public StringLookup<UIKit.UIColor> Colors {
			get {
				if (colorLookup == null) {
					var lookup = new StringLookup<UIKit.UIColor> ();
					lock (allItems) {
						foreach (var entry in colors) {
							var color = ColorUtility.ColorFromHex (entry.Value);
							if (color == null)
								continue;
							// Example: "TitleColor_color" is added as "TitleColor"; if
							// "TitleColor" is also stored, whichever the dictionary enumerates
							// last wins, as Add overwrites.
							var name = entry.Key.EndsWith ("_color") ? entry.Key.Substring (0, entry.Key.Length - "_color".Length) : entry.Key;
							lookup.Add (name, color);
						}
					}
					colorLookup = lookup;
				}
				return colorLookup;
			}
			set { colorLookup = value; }
		}

		/// <summary>
		/// A flag of the theme: true only when the value is "true" (any case) or "1".
		/// </summary>
		bool Flag (string key)
		{
			var value = PickExactKey (key);
			// PickExactKey gives "" for a missing key, so value is never null here and a missing
			// flag reads as false.
			return value == "1" || value.Equals ("true", StringComparison.OrdinalIgnoreCase);
		}

		public float BackgroundYoffset {
			get {
				float offset;
				// Parsed with the invariant culture, so "12.5" gives 12.5 under any device locale;
				// a missing or unparsable value gives 0.
				return float.TryParse (PickExactKey ("BackgroundYoffset"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out offset) ? offset : 0;
			}
		}

		public bool HasDesignerOptions { get { return Flag ("HasDesignerOptions"); } }

		public bool HasGlobalParallax { get { return Flag ("HasGlobalParallax"); } }

		public bool HasUniversalBackground { get { return Flag ("HasUniversalBackground"); } }

		public bool HasTransparantNavigationBar { get { return Flag ("HasTransparantNavigationBar"); } }

		/// <summary>
		/// Stores the colour as its hex value; with saveToAppItem and an item, under that item's
		/// key, so only that item's screens see it.
		/// </summary>
		public void SetColor(string key, UIKit.UIColor color, bool saveToAppItem, ApplicationItem item = null)
		{
			if (item != null)
				UpdateCurrentAppItem (item);
			// Example: item Parent "home", KeyValue "news", key "Title_color" gives
			// "home_news_Title_color"; with saveToAppItem but no item the plain key is used.
			var storedKey = saveToAppItem && item != null ? CurrentItemKey + "_" + key : key;
			if (color == null) {
				RemoveValue (storedKey);
				return;
			}
			// Kept as "#RRGGBB", the form the theme files use.
			SetColor (storedKey, color.ToHexString (false));
		}

		/// <summary>
		/// Writes the theme's values (colours, images, padding, alignment and fonts) to
		/// theme.xml in the installation folder, as Load reads them back.
		/// </summary>
		public void Save()
		{
			var folder = Services.ContextService.Context.InstallationPath;
			// Without an existing installation folder nothing is written and no error is raised.
			if (string.IsNullOrEmpty (folder) || !System.IO.Directory.Exists (folder))
				return;
			var root = new XElement ("Theme");
			lock (allItems) {
				SavePropertiesInXml (root, colors, "Colors", null);
				SavePropertiesInXml (root, images, "Images", null);
				SavePropertiesInXml (root, padding, "Padding", null);
				SavePropertiesInXml (root, alignment, "Alignment", null);
				SavePropertiesInXml (root, fonts, "Fonts", null);
			}
			root.Save (System.IO.Path.Combine (folder, "theme.xml"));
		}

		public ThemeBase(string prefix)
		{
			// The argument is parsed as the theme XML, not used as a key prefix; Load clears the
			// shared values first.
			Load(prefix);
		}

		public ThemeBase(ApplicationItem context)
		{
			UpdateCurrentAppItem(context);

			Load(context.Theme);
		}

		public void UpdateCurrentAppItem(ApplicationItem item)
		{
			// A Parent containing "_" makes PickExactPairKey's widget prefix stop at its first
			// underscore.
			CurrentItemKey = item.Parent + "_" + item.KeyValue;
		}

		public void RemoveValue(string key)
		{
			// Only this instance's colour cache is dropped; an already built font lookup keeps a
			// removed font.
			colorLookup = null;
			lock (allItems) {
				allItems.Remove(key);
				colors.Remove(key);
				images.Remove(key);
				padding.Remove(key);
				alignment.Remove(key);
				fonts.Remove(key);
				// Each item with a theme has it reloaded in append mode into these same static
				// dictionaries, then the key is removed again, dropping any value the reload put
				// back under it.
				foreach (KeyValuePair<string, ApplicationItem> item in ThemedItems()) {
					if (!string.IsNullOrEmpty(item.Value.Theme)) {
						ThemeBase theme = new ThemeBase();
						theme.UpdateCurrentAppItem(item.Value);
						theme.Load(item.Value.Theme, true);
						lock (allItems) {
							allItems.Remove(key);
							colors.Remove(key);
							images.Remove(key);
							padding.Remove(key);
							alignment.Remove(key);
							fonts.Remove(key);
						}
					}
				}
			}
		}

		public void SetColor(string key, string value)
		{
			lock (allItems) {
				allItems[key] = value;
				colors[key] = value;
			}
			// Drops this instance's cached Colors so the next read rebuilds it with the new value.
			colorLookup = null;
		}

		public void SetImage(string key, string image, ApplicationItem item = null)
		{
			SetValue(key, image, item);
		}

		public void SetFont(string key, string value)
		{

			lock (allItems) {
				allItems[key] = value;
				fonts[key] = value;
			}
			// Updated in place rather than dropped, as font values need no parsing; an unbuilt
			// lookup picks the value up when first built.
			if (fontLookup != null)
				fontLookup[key] = value;
		}

		public void SetValue(string key, string value, ApplicationItem item = null)
		{
			if (item != null) {
				UpdateCurrentAppItem(item);
			}

			// A null value removes the key but an empty string is stored; a null key reaches
			// Dictionary.Remove in RemoveValue, which throws ArgumentNullException.
			if (string.IsNullOrEmpty(key) || value == null) {
				RemoveValue(key);
				return;
			}

			lock (allItems) {
				// Every key lands in allItems; one with none of the four suffixes, such as a
				// "ui_font" key, is kept only there.
				allItems[key] = value;
				// Example: "Header_image" goes to images, "Title_color" to colors; the item
				// changes CurrentItemKey but never the stored key.
				if (key.EndsWith("_color")) {
					colors[key] = value;
					colorLookup = null;
					return;
				}

				if (key.EndsWith("_image")) {
					images[key] = value;
					return;
				}

				if (key.EndsWith("_align")) {
					alignment[key] = value;
					return;
				}

				if (key.EndsWith("_padding")) {
					padding[key] = value;
					return;
				}
			}
		}

		/// <summary>
		/// The light theme; compared by reference.
		/// </summary>
		internal static readonly ThemeBase Light = new ThemeBase();

		/// <summary>
		/// The Brood theme: list cells on a contrasting background.
		/// </summary>
		internal static readonly ThemeBase Brood = new ThemeBase();

		/// <summary>
		/// The value stored under exactly this key, without any item or widget prefix; "" when
		/// there is none.
		/// </summary>
		public string PickExactKey(string key)
		{
			if (string.IsNullOrEmpty(key))
				return "";
			lock (allItems) {
				string value;
				return allItems.TryGetValue(key, out value) ? value : "";
			}
		}

		//MARK: Compatibility

		public void PickExactPairKey(string colorkey, string imagekey, out string color, out string image)
		{
			// Without an image key only the bare colour key is read; no prefix is tried.
			if (string.IsNullOrEmpty(imagekey)) {
				color = PickExactKey(colorkey);
				image = "";
				return;
			}

			// find all with key _CurrentItemKey
			string k1 = CurrentItemKey + "_" + colorkey;
			// Step 1: the current item's keys, e.g. "home_news_Title_color" and
			// "home_news_Header_image"; if either is stored, both come from here and a missing one
			// is "", with no fallback.
			string k2 = CurrentItemKey + "_" + imagekey;

			lock (allItems) {
				if (allItems.ContainsKey(k1) || allItems.ContainsKey(k2)) {
					image = allItems.ContainsKey(k2) ? allItems[k2] : "";
					color = allItems.ContainsKey(k1) ? allItems[k1] : "";
					return;
				}
			}

			//find all with Widget prefix
			string widkey = CurrentItemKey.Substring(0, CurrentItemKey.IndexOf("_"))+ "_";
			// Step 2: the widget prefix is CurrentItemKey up to its first "_", e.g. "home_",
			// giving "home_Title_color"; the same either-found rule applies.
			k1 = widkey + colorkey;
			k2 = widkey + imagekey;
			lock (allItems) {
				if (allItems.ContainsKey(k1) || allItems.ContainsKey(k2)) {
					image = allItems.ContainsKey(k2) ? allItems[k2] : "";
					color = allItems.ContainsKey(k1) ? allItems[k1] : "";
					return;
				}
			}

			lock (allItems) {
				// find exact
				if (allItems.ContainsKey(imagekey)) {
					// Step 3: the bare image key is stored, so the image is taken as is and the
					// colour prefers the item key over the bare one.
					k1 = CurrentItemKey + "_" + colorkey;
					color = allItems.ContainsKey(k1) ? allItems[k1] : PickExactKey(colorkey);
					image = allItems[imagekey];
					return;
				}
			}

			// pick color, then check if image has prefix
			color = PickExactKey(colorkey);
			lock (allItems) {
				// Step 4: the colour is the bare key's value; the image becomes a prefixed name
				// only when ResourceLocator.ImageExists_Full reports one, item prefix before
				// widget prefix.
				if (ResourceLocator.ImageExists_Full(CurrentItemKey + "_" + imagekey)) {
					image = CurrentItemKey + "_" + imagekey;
					return;
				}

				// pick image, then check if image has prefix				
				image = PickExactKey(imagekey);
				if (ResourceLocator.ImageExists_Full(widkey + imagekey)) {
					image = widkey + imagekey;
					return;
				}
			}


			image = string.Empty;
		}

		public void PickExactPair(string colorkey, string imagekey, out string color, out string image)
		{
			color = colorkey;
			image = imagekey;
			// Example: ("Title", "Header") looks up "Title_color" and "Header_image".
			PickExactPairKey(colorkey + "_color", imagekey + "_image", out color, out image);
		}

		//MARK: Loader
		public virtual void LoadFromFile(string path)
		{
			// Example: "themes/dark" becomes "themes/dark.xml"; a path with any extension is kept.
			if (System.IO.Path.GetExtension(path) == "") {
				path += ".xml";
			}

			string filebody = "";
			if (System.IO.File.Exists(path)) {
				using (System.IO.StreamReader reader = new System.IO.StreamReader(path)) {
					filebody = reader.ReadToEnd();
					reader.Close();
				}
			} else {
				// A missing file returns without clearing, so the current values stay; an existing
				// one replaces them all.
				return;
			}


			Load(filebody);
		}

		public virtual void Load(string xml, bool append = false, string prefix = "", Func<string, string> ConvertImages = null)
		{							
			if (!append) {
				// The clear runs before parsing, so if parsing throws the old values are already
				// gone.
				Clear();
			}
				

			ThemeInfo info = Serializator.DeserializeStatic<ThemeInfo>(xml);
			if (didLoadDesignerTheme) {
				if (info.Colors != null) {
					foreach (var e in info.Colors) {
						// SetValue files by key suffix, so a colour entry without "_color" reaches
						// only allItems; prefix is prepended to every key.
						SetValue(prefix + e.Key, e.Value);
					}
				}
				if (info.Fonts != null) {
					foreach (var e in info.Fonts) {
						SetFont(prefix + e.Key, e.Value);
					}
				}
				if (info.Padding != null) {
					foreach (var e in info.Padding) {
						SetValue(prefix + e.Key, e.Value);
					}
				}
				if (info.Alignment != null) {
					foreach (var e in info.Alignment) {
						SetValue(prefix + e.Key, e.Value);
					}
				}
				if (info.Images != null) {
					foreach (var e in info.Images) {
						string img = e.Value;
						SetValue(prefix + e.Key, img);
					}
				}
			} else {
				ActiveTheme = info;
				DidLoadDesignerTheme = true;			
			}
			return;
		}

		/// <summary>
		/// The items of every installed application, by key.
		/// </summary>
		static IEnumerable<KeyValuePair<string, ApplicationItem>> ThemedItems()
		{
			// Lazy: the service is looked up when enumeration begins; a missing service or
			// application list yields nothing, and items without an Items list are skipped.
			var service = ServiceLocator.Get<Services.IApplicationService>();
			if (service == null || service.InstalledApplications == null)
				yield break;
			foreach (var app in service.InstalledApplications.Values) {
				if (app.Items == null)
					continue;
				foreach (var item in app.Items)
					yield return new KeyValuePair<string, ApplicationItem>(item.KeyValue, item);
			}
		}

		void Clear()
		{
			// Empties every shared dictionary, affecting all instances, but drops only this
			// instance's cached lookups; colors is replaced by a new dictionary rather than
			// cleared.
			colors = new Dictionary<string, string>();
			colorLookup = null;
			fontLookup = null;
			images.Clear();
			fonts.Clear();
			allItems.Clear();
			padding.Clear();
			alignment.Clear();
		}

		void SavePropertiesInXml(XElement appendNode, Dictionary<string, string> list, string settingName, string prefix)
		{			
			XElement colNode = null;
			string allKeys = "";
			int counter = 0;
			foreach (var value in list) {
				if (value.Key.StartsWith("Pre_")) {
					continue;
				}

				// A key is kept only when its suffix matches the section, e.g. "_padding" under
				// "Padding", or when it starts with "ui_font", kept in any section; so the Fonts
				// section holds only "ui_font" keys.
				if (!((value.Key.EndsWith("_image") && settingName == "Images") ||								
					(value.Key.EndsWith("_padding") && settingName == "Padding") ||               
					(value.Key.EndsWith("_align") && settingName == "Alignment") ||
					(value.Key.EndsWith("_color") && settingName == "Colors"))&&              
					!value.Key.StartsWith("ui_font")
				) 	{					
					continue;
				}

				// filter images
				if (settingName == "Images") {
					string id = "";
					if (id == null) {
						continue;
					}                                        


					allKeys += "," + id;
				}

				if (prefix != null && !value.Key.StartsWith(prefix)) {
					continue;
				}               

				// Made on the first kept key, so a section with none is left out of the file.
				if (colNode == null) {
					colNode = new XElement(settingName);
					appendNode.Add(colNode);
				}

				if (counter++ > 0) {
					colNode.Add(new XText("".PadRight(12, '\t')));
				}
                

				// The key becomes the element name, so it must be a valid XML name or XElement
				// throws.
				XElement e = new XElement(value.Key);
				e.Value = value.Value;
				colNode.Add(e, new XText("\n"));
			}
		}
	}

	[Foundation.Preserve (AllMembers = true)]
	partial class ThemeInfo : IEqualityComparer<KeyValuePair<string, string>>
	{
		string themeName;
		public string ThemeName{ set{ themeName = value;}}

		string themeStyle;
		public string ThemeStyle{ set{ themeStyle = value;}}

		/// <summary>
		/// Lists of pairs rather than dictionaries, so a file may repeat a key; Load applies them
		/// in order and the last wins.
		/// </summary>
		List<KeyValuePair<string, string>> colors;
		public List<KeyValuePair<string, string>> Colors{ get{ return colors;} set{ colors = value;}}

		List<KeyValuePair<string, string>> images;
		public List<KeyValuePair<string, string>> Images{ get{ return images;} set{ images = value;}}

		List<KeyValuePair<string, List<KeyValuePair<string, string>>>> gradients;
		public List<KeyValuePair<string, List<KeyValuePair<string, string>>>> Gradients{ set{ gradients = value;}}

		List<KeyValuePair<string, string>> fonts;
		public List<KeyValuePair<string, string>> Fonts{ get{ return fonts;} set{ fonts = value;}}

		List<KeyValuePair<string, string>> padding;
		public List<KeyValuePair<string, string>> Padding{ get{ return padding;} set{ padding = value;}}

		List<KeyValuePair<string, string>> alignment;
		public List<KeyValuePair<string, string>> Alignment{ get{ return alignment;} set{ alignment = value;}}

		/// <summary>
		/// Two entries are the same when their keys are, whatever their values.
		/// </summary>
		public bool Equals(KeyValuePair<string, string> x, KeyValuePair<string, string> y)
		{
			return x.Key == y.Key;
		}

		public int GetHashCode(KeyValuePair<string, string> obj)
		{
			return obj.Key == null ? 0 : obj.Key.GetHashCode();
		}
	
	}
}
