// Stand-in for Xamarin.Essentials' Preferences, SecureStorage and Connectivity, which need a phone:
// Preferences and SecureStorage are kept in files under the user's local application data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only the string, bool and DateTime overloads are here, with none of the sharedName variants
    /// or Clear that Xamarin.Essentials offers.
    /// </summary>
    public static class Preferences
    {
        static readonly Store store = new Store("preferences");

        public static string Get(string key, string defaultValue) => store.Get(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => store.Get(key) is string v ? bool.Parse(v) : defaultValue;
        public static DateTime Get(string key, DateTime defaultValue)
            => store.Get(key) is string v ? DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public static void Set(string key, string value) => store.Set(key, value);
        public static void Set(string key, bool value) => store.Set(key, value.ToString());
        public static void Set(string key, DateTime value) => store.Set(key, value.ToString("o", CultureInfo.InvariantCulture));

        public static bool ContainsKey(string key) => store.Get(key) != null;
        public static void Remove(string key) => store.Set(key, null);
    }

    /// <summary>
    /// Xamarin.Essentials keeps these values in the iOS Keychain or the Android KeyStore, but this
    /// stub keeps them in a second Store file.
    /// </summary>
    public static class SecureStorage
    {
        static readonly Store store = new Store("securestorage");

        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));

        public static Task SetAsync(string key, string value)
        {
            store.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var had = store.Get(key) != null;
            store.Set(key, null);
            return had;
        }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        // The stand-in phone is always online.
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    // One file of key and value lines, read and written whole on each call.
    class Store
    {
        readonly string name;

        public Store(string name) => this.name = name;

        string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Chattor", name);

        Dictionary<string, string> Read()
            => File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '\t' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();

        public string Get(string key) => Read().TryGetValue(key, out var value) ? value : null;

        public void Set(string key, string value)
        {
            lock (this)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
            }
        }
    }
}
