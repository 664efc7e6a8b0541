/*
 * Builds six case-insensitive tables of protocol implementations by scanning an assembly for
 * concrete types, then serves sorted key lists and lookups by key. InitializeFromAssembly must run
 * before anything else. Until it does, every key list is empty and every TryGet call returns
 * false. The tables are static and shared. Calling InitializeFromAssembly again overwrites entries
 * with the same key but never removes any.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace FD2Configuration.Core;

public static class ProtocolRegistry
{
    /// <summary>
    /// Because the comparer ignores case, "tokico" and "Tokico" resolve to the same entry.
    /// </summary>
    private static readonly Dictionary<string, IDispenserProtocol> dispenserProtocols = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, IPosProtocol> posProtocols = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, IReaderProtocol> readerProtocols = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, IAtgProtocol> atgProtocols = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, IPriceSignProtocol> priceSignProtocols = new(StringComparer.OrdinalIgnoreCase);
    private static readonly Dictionary<string, ICarWashProtocol> carWashProtocols = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// "Tokiko" is never offered in this list, yet TryGetDispenser rewrites it to "Tokico", so a
    /// stored "Tokiko" still resolves. Each access to any of these properties builds a new sorted
    /// list.
    /// </summary>
    public static IReadOnlyList<string> DispenserKeys => dispenserProtocols.Keys.Where(k => !k.Equals("Tokiko", StringComparison.OrdinalIgnoreCase)).OrderBy(k => k).ToList();
    public static IReadOnlyList<string> PosKeys => posProtocols.Keys.OrderBy(k => k).ToList();
    public static IReadOnlyList<string> ReaderKeys => readerProtocols.Keys.OrderBy(k => k).ToList();
    public static IReadOnlyList<string> AtgKeys => atgProtocols.Keys.OrderBy(k => k).ToList();
    public static IReadOnlyList<string> PriceSignKeys => priceSignProtocols.Keys.OrderBy(k => k).ToList();
    public static IReadOnlyList<string> CarWashKeys => carWashProtocols.Keys.OrderBy(k => k).ToList();

    public static void InitializeFromAssembly(Assembly? assembly = null)
    {
        // With no argument, the scan covers the assembly that contains ProtocolRegistry.
        assembly ??= Assembly.GetExecutingAssembly();
        foreach (var type in assembly.GetTypes())
        {
            if (type.IsAbstract || type.IsInterface)
            {
                continue;
            }
            // Activator.CreateInstance needs a public parameterless constructor, and a type
            // without one throws here and ends the scan. Because of the continue statements, a
            // type that implements several of these interfaces is filed only under the first one
            // in this order.
            if (typeof(IDispenserProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is IDispenserProtocol dispenser)
            {
                // The indexer overwrites rather than throwing, so when two types report the same
                // Key, the one enumerated later wins.
                dispenserProtocols[dispenser.Key] = dispenser;
                continue;
            }
            if (typeof(IPosProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is IPosProtocol pos)
            {
                posProtocols[pos.Key] = pos;
                continue;
            }
            if (typeof(IReaderProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is IReaderProtocol reader)
            {
                readerProtocols[reader.Key] = reader;
                continue;
            }
            if (typeof(IAtgProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is IAtgProtocol atg)
            {
                atgProtocols[atg.Key] = atg;
                continue;
            }
            if (typeof(IPriceSignProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is IPriceSignProtocol priceSign)
            {
                priceSignProtocols[priceSign.Key] = priceSign;
                continue;
            }
            if (typeof(ICarWashProtocol).IsAssignableFrom(type) && Activator.CreateInstance(type) is ICarWashProtocol carWash)
            {
                carWashProtocols[carWash.Key] = carWash;
            }
        }
    }

    public static bool TryGetDispenser(string key, [NotNullWhen(true)] out IDispenserProtocol? protocol)
    {
        // A null key skips this rewrite and becomes "" below, so TryGetValue never receives null.
        if (key?.Equals("Tokiko", StringComparison.OrdinalIgnoreCase) == true)
        {
            key = "Tokico";
        }
        return dispenserProtocols.TryGetValue(key ?? "", out protocol);
    }
    /// <summary>
    /// An empty key matches only if some implementation reports "" as its Key.
    /// </summary>
    public static bool TryGetPos(string key, [NotNullWhen(true)] out IPosProtocol? protocol) => posProtocols.TryGetValue(key ?? "", out protocol);
    public static bool TryGetReader(string key, [NotNullWhen(true)] out IReaderProtocol? protocol) => readerProtocols.TryGetValue(key ?? "", out protocol);
    public static bool TryGetAtg(string key, [NotNullWhen(true)] out IAtgProtocol? protocol) => atgProtocols.TryGetValue(key ?? "", out protocol);
    public static bool TryGetPriceSign(string key, [NotNullWhen(true)] out IPriceSignProtocol? protocol) => priceSignProtocols.TryGetValue(key ?? "", out protocol);
    public static bool TryGetCarWash(string key, [NotNullWhen(true)] out ICarWashProtocol? protocol) => carWashProtocols.TryGetValue(key ?? "", out protocol);
}
