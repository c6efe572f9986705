// Stand-in for Xamarin.Essentials' SecureStorage (the served package throws
// NotImplementedInReferenceAssemblyException off a phone): the values are kept in memory for the
// life of the process.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        /// <summary>The stored value, or null when the key holds none.</summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            return Task.FromResult(values.TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            values[key] = value;
            return Task.CompletedTask;
        }

        public static void RemoveAll() => values.Clear();
    }
}
