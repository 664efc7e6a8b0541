/*
 * Returns the value stored under a key, or empty when the dictionary is null or lacks the key. The
 * value is not trimmed.
 */
using System.Collections.Generic;

namespace FD2Configuration.Core;

public static class DictionaryExtensions
{
    public static string GetOrEmpty(this IDictionary<string, string> dictionary, string key) =>
        dictionary is not null && dictionary.TryGetValue(key, out var value) ? value : "";
}
