// Stand-in for the BepInEx mod loader: plug-in attributes, base class and config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Name and Version are ignored in this stub, while BepInEx keeps both on the attribute.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency,
            SoftDependency
        }

        /// <summary>
        /// Both arguments are dropped in this stub, whereas BepInEx keeps them on the attribute as
        /// properties.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            // The settings file is named after the plug-in's own GUID, under the working folder.
            var plugin = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine("BepInEx", "config", plugin.GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        /// <summary>
        /// A plain property in this stub: in BepInEx, setting Value also raises SettingChanged.
        /// </summary>
        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly string path;
        // Values as read from the file at start, by section and key.
        private readonly Dictionary<(string, string), string> saved = new Dictionary<(string, string), string>();
        // Settings bound so far, as they are written back under their sections.
        private readonly List<(string section, string text)> bound = new List<(string, string)>();

        public ConfigFile(string path)
        {
            this.path = path;
            string section = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("["))
                {
                    section = line.Trim('[', ']', ' ');
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    saved[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { Value = defaultValue };
            try
            {
                if (saved.TryGetValue((section, key), out var text))
                {
                    entry.Value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
                }
            }
            catch (Exception)
            {
                // A value that can't be read keeps the default.
            }
            bound.Add((section, FormattableString.Invariant($"\n# {description}\n# Default value: {defaultValue}\n{key} = {entry.Value}\n")));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Concat(bound.GroupBy(b => b.section).Select(g => $"[{g.Key}]\n{string.Concat(g.Select(b => b.text))}\n")));
            return entry;
        }
    }
}
