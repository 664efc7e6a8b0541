/*
 * Checks a ConfigDocument's dispenser channels and price signs and collects every problem as a
 * readable message instead of stopping at the first one. Validate walks the dispenser channels
 * first and then the price signs. Each sign's checks branch on CommType into Ethernet or Serial
 * checks, and Serial signs also go through ValidateProtocolSerialSettings. Every lookup goes
 * through Get, which trims values and turns a missing key into an empty string, so an absent
 * setting fails the same way a blank one does. ThrowIfInvalid wraps Validate for callers that want
 * one exception holding every message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using FD2Configuration.Models;

namespace FD2Configuration.Core;

public static class ConfigValidator
{
    public static IReadOnlyList<string> Validate(ConfigDocument document)
    {
        var errors = new List<string>();
        // HashSet.Add returns false on a repeat, so the second and each later sign with the same
        // ID is reported. IDs outside 1–99 are still added here.
        var priceSignIds = new HashSet<int>();

        foreach (var channel in document.DispenserChannels)
        {
            var prefix = $"Dispenser channel {channel.ChannelId}: ";
            // A missing, blank or non-numeric value fails TryParse and gets the same message as an
            // out-of-range number.
            if (!int.TryParse(Get(channel.Values, "DriveAwayForceStopSeconds"), out var forceStopSeconds) ||
                forceStopSeconds is < 0 or > 86400)
            {
                errors.Add(prefix + "drive-away force-stop seconds must be from 0 through 86400.");
            }
        }

        foreach (var sign in document.PriceSigns)
        {
            var prefix = $"Price sign channel {sign.ChannelId}: ";
            if (sign.ChannelId is < 1 or > 99)
            {
                errors.Add(prefix + "channel ID must be from 1 through 99.");
            }

            if (!priceSignIds.Add(sign.ChannelId))
            {
                errors.Add(prefix + "channel ID is duplicated.");
            }

            var protocol = Get(sign.Values, "Protocol");
            // This flag only exempts GENERIC from the Serial-only rule further down.
            var isGeneric = protocol.Equals("GENERIC", StringComparison.OrdinalIgnoreCase);
            var activeProtocols = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "GENERIC", "NOVYC", "BEVER", "DAKTRONICS", "EVERBRITE",
                "PASSPORTCOMPATIBLE", "PWM", "SKYLINE", "VERIFONECOMPATIBLE"
            };
            if (!activeProtocols.Contains(protocol))
            {
                errors.Add(prefix + protocol + " is a legacy/unverified driver and cannot be saved as an active price-sign channel.");
            }
            if (!int.TryParse(Get(sign.Values, "PPUDP"), out var dp) || dp is < 0 or > 5)
            {
                errors.Add(prefix + "PPU DP must be from 0 through 5.");
            }
            var commType = Get(sign.Values, "CommType");
            // The rule is limited to recognised protocols, so an unrecognised one is reported
            // once, as legacy, and not also here.
            if (!isGeneric && activeProtocols.Contains(protocol) &&
                !commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                errors.Add(prefix + protocol + " supports Serial communication only.");
            }

            // The "Port" key serves both branches: it holds a TCP port number for Ethernet and a
            // serial port name for Serial.
            if (commType.Equals("Ethernet", StringComparison.OrdinalIgnoreCase))
            {
                if (!IPAddress.TryParse(Get(sign.Values, "IPAddress"), out _))
                {
                    errors.Add(prefix + "IP address is invalid.");
                }
                ValidateTcpPort(sign.Values, prefix, errors);
            }
            else if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(Get(sign.Values, "Port"))) errors.Add(prefix + "serial port is required.");
                ValidateRange(sign.Values, "Baud", 1, 10000000, prefix, errors);
                ValidateRange(sign.Values, "DataBits", 5, 8, prefix, errors);
                // The general range allows 0 and 2, but ValidateProtocolSerialSettings requires
                // exactly "1" for every non-GENERIC protocol. Only GENERIC signs can therefore use
                // 0 or 2.
                ValidateRange(sign.Values, "StopBits", 0, 2, prefix, errors);
                var parity = Get(sign.Values, "Parity");
                // "N" is accepted as shorthand for None, although the message names only three
                // values.
                if (!new[] { "None", "Odd", "Even", "N" }.Contains(parity, StringComparer.OrdinalIgnoreCase))
                {
                    errors.Add(prefix + "parity must be None, Odd, or Even.");
                }
                // This runs for unrecognised protocols too, so a single bad value can produce both
                // a range error and a protocol mismatch error.
                ValidateProtocolSerialSettings(protocol, sign.Values, prefix, errors);
            }
            else
            {
                errors.Add(prefix + "communication type must be Serial or Ethernet.");
            }
        }

        return errors;
    }

    private static void ValidateProtocolSerialSettings(
        string protocol,
        IDictionary<string, string> values,
        string prefix,
        ICollection<string> errors)
    {
        // GENERIC returns early, so its line settings only have to meet the general ranges checked
        // by the caller.
        if (protocol.Equals("GENERIC", StringComparison.OrdinalIgnoreCase)) return;
        // The tuple is (baud, data bits, parity). NOVYC, DAKTRONICS, EVERBRITE, VERIFONECOMPATIBLE
        // and any unrecognised name fall to the 9600/8/None default.
        var expected = protocol.ToUpperInvariant() switch
        {
            "BEVER" => ("19200", "8", "Even"),
            "PWM" => ("1200", "7", "Even"),
            "SKYLINE" => ("1200", "8", "None"),
            "PASSPORTCOMPATIBLE" => ("1200", "8", "None"),
            _ => ("9600", "8", "None")
        };
        var actualParity = Get(values, "Parity");
        // "N" counts only when the expected parity is None. BEVER and PWM still need "Even".
        var parityMatches = actualParity.Equals(expected.Item3, StringComparison.OrdinalIgnoreCase) ||
            (expected.Item3 == "None" && actualParity.Equals("N", StringComparison.OrdinalIgnoreCase));
        // These are exact string comparisons on trimmed text, so "09600" or "1.0" fail even though
        // they are numerically equal.
        if (Get(values, "Baud") != expected.Item1 ||
            Get(values, "DataBits") != expected.Item2 ||
            Get(values, "StopBits") != "1" ||
            !parityMatches)
        {
            // For example, a PWM sign produces "PWM requires 1200 baud, 7 data bits, even parity,
            // and 1 stop bit." The protocol name appears with the casing the user stored.
            errors.Add(prefix + protocol + " requires " + expected.Item1 + " baud, " +
                expected.Item2 + " data bits, " + expected.Item3.ToLowerInvariant() + " parity, and 1 stop bit.");
        }
        // The fixed-DP checks also compare strings, so "03" fails here even though it passes the
        // general 0–5 check.
        if (protocol.Equals("DAKTRONICS", StringComparison.OrdinalIgnoreCase) && Get(values, "PPUDP") != "3")
        {
            errors.Add(prefix + "Daktronics uses a fixed PPU DP of 3.");
        }
        if (protocol.Equals("SKYLINE", StringComparison.OrdinalIgnoreCase) && Get(values, "PPUDP") != "2")
        {
            errors.Add(prefix + "Skyline uses a fixed PPU DP of 2.");
        }
        if (protocol.Equals("PASSPORTCOMPATIBLE", StringComparison.OrdinalIgnoreCase) && Get(values, "PPUDP") != "3")
        {
            errors.Add(prefix + "Gilbarco/Passport-compatible uses a fixed PPU DP of 3.");
        }
    }

    public static void ThrowIfInvalid(ConfigDocument document)
    {
        var errors = Validate(document);
        if (errors.Count > 0)
        {
            // All messages are joined by newlines into one exception, so the caller sees every
            // error at once.
            throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
        }
    }

    private static void ValidateTcpPort(IDictionary<string, string> values, string prefix, ICollection<string> errors)
    {
        if (!int.TryParse(Get(values, "Port"), out var port) || port is < 1 or > 65535)
        {
            errors.Add(prefix + "TCP port must be from 1 through 65535.");
        }
    }

    private static void ValidateRange(IDictionary<string, string> values, string key, int minimum, int maximum, string prefix, ICollection<string> errors)
    {
        // For example, DataBits "9" with the range 5–8 yields "DataBits must be from 5 through 8."
        // The raw key name is used in the message.
        if (!int.TryParse(Get(values, key), out var value) || value < minimum || value > maximum)
        {
            errors.Add(prefix + key + " must be from " + minimum + " through " + maximum + ".");
        }
    }

    /// <summary>
    /// The key is matched with the dictionary's own comparer. ConfigDocument dictionaries ignore
    /// case.
    /// </summary>
    private static string Get(IDictionary<string, string> values, string key) =>
        values.TryGetValue(key, out var value) ? value.Trim() : string.Empty;
}
