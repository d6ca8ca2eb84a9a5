// Stand-in for Xam.Plugins.Settings (Plugin.Settings), which NuGet does not serve here.
// Only the members the app calls. A phone keeps these values in its preferences store;
// here they are kept in a JSON file in the user's application-data folder, so they last
// from one start to the next.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Declares the typed get and put calls that CrossSettings.Current serves through FileSettings,
    /// which rereads the whole JSON file on each get and rewrites it on each put, under one lock.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> settings = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => settings.Value;
    }

    class FileSettings : ISettings
    {
        readonly object sync = new object();

        static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.Settings", "Settings" + ".json");

        Dictionary<string, string> Read(string path) => File.Exists(path)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();

        T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                return Read(FilePath).TryGetValue(key, out var text) && text != null
                    ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
            }
        }

        bool Set(string key, object value)
        {
            lock (sync)
            {
                var path = FilePath;
                var values = Read(path);
                values[key] = value is DateTime d ? d.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value);
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value);
    }
}
