/*
 * Holds one configuration as lists of sections whose settings are free-form string dictionaries
 * with case-insensitive keys, so "Baud" and "baud" are the same setting. Every collection is
 * get-only and starts empty, so callers fill these collections in place rather than replacing
 * them. Where present, ChannelId is kept outside Values as an int.
 */
using System;
using System.Collections.Generic;

namespace FD2Configuration.Models;

public sealed class ConfigDocument
{
    public List<ConfigRow> PosRows { get; } = [];
    public List<DispenserChannelConfig> DispenserChannels { get; } = [];
    public List<ReaderChannelConfig> ReaderChannels { get; } = [];
    public List<AtgConfig> Atgs { get; } = [];
    public List<PriceSignConfig> PriceSigns { get; } = [];
}

public sealed class ConfigRow
{
    /// <summary>
    /// The same row type serves POS rows, dispenser positions, readers and tanks.
    /// </summary>
    public Dictionary<string, string> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
}

public sealed class DispenserChannelConfig
{
    public int ChannelId { get; set; }
    public Dictionary<string, string> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<ConfigRow> Positions { get; } = [];
}

public sealed class ReaderChannelConfig
{
    public int ChannelId { get; set; }
    public Dictionary<string, string> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<ConfigRow> Readers { get; } = [];
}

public sealed class AtgConfig
{
    public Dictionary<string, string> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<ConfigRow> Tanks { get; } = [];
}

public sealed class PriceSignConfig
{
    public int ChannelId { get; set; }
    public Dictionary<string, string> Values { get; } = new(StringComparer.OrdinalIgnoreCase);
}
