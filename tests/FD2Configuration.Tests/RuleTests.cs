/*
 * Unit tests for the rules beneath the editor's jobs. They cover price-sign and channel
 * validation, case-insensitive protocol lookup with a hidden alias, phrase translation, and the
 * defaults a protocol fills in. The constructor loads the protocol registry before every test. The
 * Sign helper builds a price sign with a full set of values, so each case overrides only the field
 * it probes.
 */
using FD2Configuration.Core;
using FD2Configuration.Models;
using FD2Configuration.Protocols.Dispensers;
using Xunit;

namespace FD2Configuration.Tests;

/// <summary>
/// The rules beneath the jobs: validation, protocol lookup, translation and protocol defaults.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the registry is loaded from the assembly
    /// holding MainWindow before every test runs.
    /// </summary>
    public RuleTests() => ProtocolRegistry.InitializeFromAssembly(typeof(MainWindow).Assembly);

    /// <summary>
    /// The defaults give a sign at 1200 baud, 8 data bits, 1 stop bit, no parity, PPU DP 3 on COM1.
    /// In the Ethernet cases, Port carries a number such as 11001.
    /// </summary>
    private static PriceSignConfig Sign(int id, string protocol, string commType, string baud = "1200", string ppuDp = "3", string port = "COM1")
    {
        var sign = new PriceSignConfig { ChannelId = id };
        foreach (var (key, value) in new[] { ("Protocol", protocol), ("CommType", commType), ("Port", port), ("Baud", baud),
                     ("DataBits", "8"), ("StopBits", "1"), ("Parity", "None"), ("PPUDP", ppuDp), ("IPAddress", "127.0.0.1") })
        {
            sign.Values[key] = value;
        }
        return sign;
    }

    [Fact]
    public void Validator_holds_price_signs_to_their_protocol()
    {
        var document = new ConfigDocument();
        // SKYLINE over Ethernet is reported only for its comm type, even though it keeps PPU DP 3.
        // The expected list has no PPU DP message for channel 1.
        document.PriceSigns.Add(Sign(1, "SKYLINE", "Ethernet", port: "11001"));
        // At 9600 baud, BEVER breaks its fixed frame, and the message names the whole
        // 19200/8/even/1 frame rather than the one wrong field.
        document.PriceSigns.Add(Sign(2, "BEVER", "Serial", baud: "9600"));
        // A port of only whitespace counts as missing. One sign can yield two messages, with the
        // port message before the PPU DP message.
        document.PriceSigns.Add(Sign(3, "SKYLINE", "Serial", ppuDp: "3", port: " "));
        // GENERIC with 9600 baud on COM2 adds no message, so the baud and port rules above are
        // specific to those protocols.
        document.PriceSigns.Add(Sign(4, "GENERIC", "Serial", baud: "9600", port: "COM2"));

        // Assert.Equal compares the sequences in order, so message order is part of the contract.
        Assert.Equal(
        [
            "Price sign channel 1: SKYLINE supports Serial communication only.",
            "Price sign channel 2: BEVER requires 19200 baud, 8 data bits, even parity, and 1 stop bit.",
            "Price sign channel 3: serial port is required.",
            "Price sign channel 3: Skyline uses a fixed PPU DP of 2."
        ], ConfigValidator.Validate(document));
    }

    [Fact]
    public void Validator_checks_channel_ids_and_drive_away_seconds()
    {
        var document = new ConfigDocument();
        // ID 0 falls outside 1 through 99. The repeated 5 is reported once, as a duplicate under
        // that ID.
        foreach (var id in new[] { 0, 5, 5 })
        {
            document.PriceSigns.Add(Sign(id, "GENERIC", "Ethernet", port: "11001"));
        }
        // 86400 is the inclusive upper bound and passes, while 86401 fails. An empty string also
        // fails instead of being read as zero.
        foreach (var (id, seconds) in new[] { (1, "86400"), (2, "86401"), (3, "") })
        {
            var channel = new DispenserChannelConfig { ChannelId = id };
            channel.Values["DriveAwayForceStopSeconds"] = seconds;
            document.DispenserChannels.Add(channel);
        }

        // Dispenser messages are expected before price sign messages, whatever order the entities
        // were added in.
        Assert.Equal(
        [
            "Dispenser channel 2: drive-away force-stop seconds must be from 0 through 86400.",
            "Dispenser channel 3: drive-away force-stop seconds must be from 0 through 86400.",
            "Price sign channel 0: channel ID must be from 1 through 99.",
            "Price sign channel 5: channel ID is duplicated."
        ], ConfigValidator.Validate(document));
    }

    [Fact]
    public void Registry_maps_tokiko_to_tokico_hides_it_and_ignores_case()
    {
        // The lookup ignores case, and the alias TOKIKO resolves to the entry whose Key is Tokico.
        Assert.True(ProtocolRegistry.TryGetDispenser("TOKIKO", out var tokiko));
        Assert.Equal("Tokico", tokiko.Key);
        // The alias is left out of DispenserKeys, so any list built from the keys shows only
        // Tokico.
        Assert.DoesNotContain("Tokiko", ProtocolRegistry.DispenserKeys);
        Assert.Contains("Tokico", ProtocolRegistry.DispenserKeys);
        // POS and ATG lookups also ignore case, and an unknown reader key returns false.
        Assert.True(ProtocolRegistry.TryGetPos("pcc", out _));
        Assert.True(ProtocolRegistry.TryGetAtg("vr250", out _));
        Assert.False(ProtocolRegistry.TryGetReader("Unknown", out _));
    }

    [Fact]
    public void UiText_translates_phrases_prefixes_and_message_parts()
    {
        Assert.Equal("Agregue primero un ATG.", UiText.Translate("Add an ATG first.", "es"));
        // "Reader Channel" is translated as a prefix, and the trailing number is carried over
        // unchanged.
        Assert.Equal("Canal de lectores 2", UiText.Translate("Reader Channel 2", "es"));
        // The language code is matched regardless of case, so "FR" works like "fr".
        Assert.Equal("Canal de lecteurs 2", UiText.Translate("Reader Channel 2", "FR"));
        // The count 3 taken from the middle of the English message is placed into the French
        // wording.
        Assert.Equal("Appareils trouvés : 3 appareil(s) Lantronix.", UiText.Translate("Discovered 3 Lantronix device(s).", "fr"));
        // A message built from colon-joined parts is translated part by part: the outer save
        // failure, the channel prefix, and the validator message.
        Assert.Equal("No se guardó la configuración: Canal de letrero de precios 4: el ID del canal está duplicado.",
            UiText.Translate("Configuration not saved: Price sign channel 4: channel ID is duplicated.", "es"));
        // An unsupported language code returns the English text as it was given.
        Assert.Equal("Reader Channel 2", UiText.Translate("Reader Channel 2", "de"));
    }

    [Fact]
    public void Gilbarco_reads_1B_and_NONE_models_as_Standard()
    {
        // Stored values 1b, none and empty all become Standard in both channel and position
        // values, while another model such as NEL is kept.
        foreach (var (stored, expected) in new[] { ("1b", "Standard"), ("none", "Standard"), ("", "Standard"), ("NEL", "NEL") })
        {
            var channel = new Dictionary<string, string> { ["MODEL"] = stored };
            var position = new Dictionary<string, string> { ["MODEL"] = stored };
            new Gilbarco().ApplyChannelDefaults(channel);
            new Gilbarco().ApplyPositionDefaults(position);
            Assert.Equal(expected, channel["MODEL"]);
            Assert.Equal(expected, position["MODEL"]);
        }
    }

    [Fact]
    public void Kraus_channel_defaults_fill_blank_decimals_but_leave_missing_ones_missing()
    {
        // A VolumeDP of only whitespace counts as blank and becomes 3, and MODEL is added as
        // KRAUS. Keys that were never present, such as DollarDP, stay absent, so the whole
        // dictionary must equal these two entries.
        var values = new Dictionary<string, string> { ["VolumeDP"] = " " };

        new Kraus().ApplyChannelDefaults(values);

        Assert.Equal(new Dictionary<string, string> { ["VolumeDP"] = "3", ["MODEL"] = "KRAUS" }, values);
    }
}
