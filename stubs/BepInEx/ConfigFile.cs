// Stand-in for the mod loader's (BepInEx's) settings: a plugin's .cfg file of "[Section]" headers,
// "## description" comments and "Key = value" lines, and the entries bound to it. Values are read
// and written in the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        internal string Section;
        internal string Key;
        internal string Description;
        internal abstract string ValueText { get; }
        internal abstract string DefaultText { get; }
        internal abstract string TypeName { get; }

        internal static string Format(object value)
        {
            if (value is bool b) return b ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile _file;
        private T _value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description)
        {
            _file = file;
            Section = section;
            Key = key;
            Description = description;
            DefaultValue = defaultValue;
            _value = defaultValue;
        }

        public T DefaultValue { get; }

        /// <summary>Setting a different value saves the file.</summary>
        public T Value
        {
            get => _value;
            set
            {
                // Here a changed value only saves the file. BepInEx also raises the SettingChanged
                // events and saves only when SaveOnConfigSet is on.
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                _file.Save();
            }
        }

        internal void Load(string text)
        {
            // A value that fails to convert keeps the default with no message here; BepInEx logs a
            // warning and ignores it.
            try { _value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { }
        }

        internal override string ValueText => Format(_value);
        internal override string DefaultText => Format(DefaultValue);
        internal override string TypeName => typeof(T).Name;
    }

    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> _entries = new List<ConfigEntryBase>();
        // Values read from the file and not yet bound, by section and key; saving keeps them.
        private readonly Dictionary<(string, string), string> _unbound = new Dictionary<(string, string), string>();

        public string ConfigFilePath { get; }

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            if (File.Exists(configPath)) Read();
            if (saveOnInit) Save();
        }

        /// <summary>
        /// The entry for section and key: its value is the one in the file when there is one that
        /// reads as T, else defaultValue. The file is then written.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description = null)
        {
            ConfigEntryBase bound = _entries.Find(e => e.Section == section && e.Key == key);
            if (bound != null) return (ConfigEntry<T>)bound;
            ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
            if (_unbound.Remove((section, key), out string text)) entry.Load(text);
            _entries.Add(entry);
            Save();
            return entry;
        }

        public void Save()
        {
            SortedDictionary<string, StringBuilder> sections = new SortedDictionary<string, StringBuilder>(StringComparer.Ordinal);
            foreach (ConfigEntryBase e in _entries)
            {
                StringBuilder sb = SectionText(sections, e.Section);
                if (!string.IsNullOrEmpty(e.Description)) sb.Append("## ").Append(e.Description.Replace("\n", "\n## ")).AppendLine();
                sb.Append("# Setting type: ").AppendLine(e.TypeName);
                sb.Append("# Default value: ").AppendLine(e.DefaultText);
                sb.Append(e.Key).Append(" = ").AppendLine(e.ValueText).AppendLine();
            }
            foreach (KeyValuePair<(string, string), string> kv in _unbound)
                SectionText(sections, kv.Key.Item1).Append(kv.Key.Item2).Append(" = ").AppendLine(kv.Value).AppendLine();

            // Here the file starts with the first section; for a plugin's file, BepInEx first
            // writes header lines naming the plugin and its GUID.
            StringBuilder file = new StringBuilder();
            foreach (KeyValuePair<string, StringBuilder> s in sections)
                file.Append('[').Append(s.Key).AppendLine("]").AppendLine().Append(s.Value);
            string dir = Path.GetDirectoryName(ConfigFilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(ConfigFilePath, file.ToString());
        }

        private static StringBuilder SectionText(SortedDictionary<string, StringBuilder> sections, string section)
        {
            if (!sections.TryGetValue(section, out StringBuilder sb)) sections[section] = sb = new StringBuilder();
            return sb;
        }

        private void Read()
        {
            string section = "";
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0) _unbound[(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
            }
        }
    }
}
