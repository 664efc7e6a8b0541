/*
 * Converts a ConfigDocument to and from an XML file and builds new configuration rows with
 * starting values. Save writes a Config root whose sections come in a fixed order: GUI, POS,
 * dispenser channels with their positions, reader channels with their readers, ATGs with tanks,
 * and price signs. Each value is fetched through V, which uses a fallback for a missing or blank
 * key and turns true/yes/false/no into 1/0. Protocol-specific fields come from ProtocolRegistry
 * definitions and are written by AddIfPresent. Load builds each row with the same Create*
 * factories used for new rows, overwrites that baseline with whatever elements the file holds, and
 * then lets the protocol definition apply its defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FD2Configuration.Core;
using FD2Configuration.Models;

namespace FD2Configuration.Persistence;

/// <summary>
/// Has no fields, so each call works only on its arguments and the static registry and defaults it
/// reads.
/// </summary>
public sealed class XmlConfigStore
{
    /// <summary>
    /// The validator runs before any XML is built, and the file is written only by the final
    /// root.Save, so if validation throws, no file is written or changed.
    /// </summary>
    public void Save(string filePath, ConfigDocument document)
    {
        ConfigValidator.ThrowIfInvalid(document);

        // The standalone argument is null, so the declaration carries only version and encoding.
        var root = new XDocument(new XDeclaration("1.0", "utf-8", null));
        var config = new XElement("Config");
        root.Add(config);
        // The GUI section is written with a fixed port on every save and does not come from the
        // document; Load never reads it back.
        config.Add(new XElement("GUI", new XElement("Port", "9100")));

        // Each POS element gets all six children whatever the row holds, because V substitutes the
        // listed fallback for any missing or blank value.
        foreach (var row in document.PosRows)
        {
            config.Add(new XElement("POS",
                new XElement("CommType", V(row.Values, "CommType", "Ethernet")),
                new XElement("Port", V(row.Values, "Port", Defaults.PosPort)),
                new XElement("Protocol", V(row.Values, "Protocol", "PCC")),
                new XElement("VolumeDP", V(row.Values, "VolumeDP", "3")),
                new XElement("DollarDP", V(row.Values, "DollarDP", "2")),
                new XElement("PPUDP", V(row.Values, "PPUDP", "3"))));
        }

        foreach (var channel in document.DispenserChannels)
        {
            var protocol = V(channel.Values, "Protocol", "Generic");
            var commType = V(channel.Values, "CommType", "Ethernet");
            // A serial channel writes Port instead of IPAddress, taking Port, then IPAddress, then
            // COM1; for example, a serial row with a blank Port and IPAddress "COM3" gives
            // <Port>COM3</Port>. This mirrors Load, which stores a serial port under both keys.
            var addressElement = commType.Equals("Serial", StringComparison.OrdinalIgnoreCase)
                ? new XElement("Port", V(channel.Values, "Port", V(channel.Values, "IPAddress", "COM1")))
                : new XElement("IPAddress", V(channel.Values, "IPAddress", Defaults.IpForDispenserProtocol(protocol)));

            // Load finds these children by name, not position, so the order matters only to other
            // readers of the file.
            var channelXml = new XElement("DISPENSERCHANNEL",
                new XElement("ChannelID", channel.ChannelId.ToString()),
                new XElement("CommType", commType),
                new XElement("Protocol", protocol),
                addressElement,
                new XElement("VolumeDP", V(channel.Values, "VolumeDP", "3")),
                new XElement("DollarDP", V(channel.Values, "DollarDP", "2")),
                new XElement("PPUDP", V(channel.Values, "PPUDP", "3")),
                new XElement("DriveAwayForceStopSeconds", V(channel.Values, "DriveAwayForceStopSeconds", "0")),
                new XElement("REARMNOFLOW", V(channel.Values, "REARMNOFLOW", "1")));

            // Protocol-specific channel fields follow the fixed children in ascending Order; a
            // protocol the registry does not know gets none. Because AddIfPresent falls back to
            // the field default, a field with a non-blank default is written even when the row
            // lacks it.
            if (ProtocolRegistry.TryGetDispenser(protocol, out var protocolDefinition))
            {
                foreach (var field in protocolDefinition.ChannelFields().OrderBy(f => f.Order))
                {
                    AddIfPresent(channelXml, channel.Values, field);
                }
            }

            // Brand repeats the protocol string; Load ignores this attribute and takes the
            // protocol from the Protocol element.
            var settings = new XElement("PumpSettings", new XAttribute("Brand", protocol));
            // Only for this one protocol, matched case-insensitively, is a non-blank SPEED copied
            // to a Type attribute. The fallback here is empty, so a missing SPEED leaves the
            // attribute out.
            if (protocol.Equals("Gilbarco", StringComparison.OrdinalIgnoreCase))
            {
                var speed = V(channel.Values, "SPEED", string.Empty);
                if (!string.IsNullOrWhiteSpace(speed))
                {
                    settings.SetAttributeValue("Type", speed);
                }
            }

            foreach (var position in channel.Positions)
            {
                // Positions without a DispNo all get No="1", so duplicates are possible in the
                // written file.
                var dispenser = new XElement("Dispenser",
                    new XAttribute("No", V(position.Values, "DispNo", "1")),
                    new XElement("VolumeDP", V(position.Values, "VolumeDP", "3")),
                    new XElement("DollarDP", V(position.Values, "DollarDP", "2")),
                    new XElement("PPUDP", V(position.Values, "PPUDP", "3")));

                // This lookup repeats the channel-level lookup with the same protocol string, so
                // it finds the same definition.
                if (ProtocolRegistry.TryGetDispenser(protocol, out var dispenserProtocol))
                {
                    foreach (var field in dispenserProtocol.PositionFields().OrderBy(f => f.Order))
                    {
                        AddIfPresent(dispenser, position.Values, field);
                    }
                }

                settings.Add(dispenser);
            }

            channelXml.Add(settings);
            config.Add(channelXml);
        }

        // A reader channel has four fixed children, then the protocol's channel fields, then
        // ReaderSettings. Each Reader inside has only its No attribute and the protocol's reader
        // fields, with no fixed children.
        foreach (var reader in document.ReaderChannels)
        {
            var protocol = V(reader.Values, "Protocol", "CONEXXUS");
            var channelXml = new XElement("READERCHANNEL",
                new XElement("ChannelID", reader.ChannelId.ToString()),
                new XElement("Protocol", protocol),
                new XElement("CommType", V(reader.Values, "CommType", "Ethernet")),
                new XElement("Port", V(reader.Values, "Port", Defaults.ReaderPort)));

            if (ProtocolRegistry.TryGetReader(protocol, out var protocolDefinition))
            {
                foreach (var field in protocolDefinition.ChannelFields().OrderBy(f => f.Order))
                {
                    AddIfPresent(channelXml, reader.Values, field);
                }
            }

            var settings = new XElement("ReaderSettings", new XAttribute("Brand", protocol));
            foreach (var readerRow in reader.Readers)
            {
                var readerXml = new XElement("Reader", new XAttribute("No", V(readerRow.Values, "ReaderNo", "1")));
                if (ProtocolRegistry.TryGetReader(protocol, out var readerProtocol))
                {
                    foreach (var field in readerProtocol.ReaderFields().OrderBy(f => f.Order))
                    {
                        AddIfPresent(readerXml, readerRow.Values, field);
                    }
                }

                settings.Add(readerXml);
            }

            channelXml.Add(settings);
            config.Add(channelXml);
        }

        // The comm type is compared case-insensitively, so "serial" selects the serial branch; any
        // other value, including an unknown one, writes an IP address and port.
        foreach (var atg in document.Atgs)
        {
            var comm = V(atg.Values, "CommType", "Ethernet");
            var element = new XElement("ATG",
                new XElement("ID", V(atg.Values, "ID", "1")),
                new XElement("Protocol", V(atg.Values, "Protocol", "VR350")),
                new XElement("CommType", comm));

            if (comm.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                element.Add(
                    new XElement("Port", V(atg.Values, "Port", "COM1")),
                    new XElement("Baud", V(atg.Values, "Baud", "9600")),
                    new XElement("Parity", V(atg.Values, "Parity", "None")),
                    new XElement("DataBits", V(atg.Values, "DataBits", "8")),
                    new XElement("StopBits", V(atg.Values, "StopBits", "1")));
            }
            else
            {
                element.Add(
                    new XElement("IPAddress", V(atg.Values, "IPAddress", "192.168.0.210")),
                    new XElement("Port", V(atg.Values, "Port", Defaults.AtgPort)));
            }

            // TANKS is left out when there are no tanks; Load treats a missing TANKS element as an
            // empty tank list, so the round trip keeps the count at zero.
            if (atg.Tanks.Count > 0)
            {
                var tanks = new XElement("TANKS");
                foreach (var tank in atg.Tanks)
                {
                    // Each tank is written only as its ID attribute; the first of the three ID
                    // sources that Load accepts.
                    tanks.Add(new XElement("TANK", new XAttribute("ID", V(tank.Values, "ID", "1"))));
                }

                element.Add(tanks);
            }

            config.Add(element);
        }

        // Price signs split on comm type as ATGs do. PPUDP is appended last in both branches.
        foreach (var sign in document.PriceSigns)
        {
            var commType = V(sign.Values, "CommType", "Ethernet");
            var element = new XElement("PRICESIGN",
                new XElement("ChannelID", sign.ChannelId.ToString()),
                new XElement("Protocol", V(sign.Values, "Protocol", "GENERIC")),
                new XElement("CommType", commType));

            if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                element.Add(
                    new XElement("Port", V(sign.Values, "Port", "COM1")),
                    new XElement("Baud", V(sign.Values, "Baud", "9600")),
                    new XElement("Parity", V(sign.Values, "Parity", "None")),
                    new XElement("DataBits", V(sign.Values, "DataBits", "8")),
                    new XElement("StopBits", V(sign.Values, "StopBits", "1")));
            }
            else
            {
                element.Add(
                    new XElement("IPAddress", V(sign.Values, "IPAddress", "127.0.0.1")),
                    new XElement("Port", V(sign.Values, "Port", Defaults.PriceSignTcpPort)));
            }

            element.Add(new XElement("PPUDP", V(sign.Values, "PPUDP", "3")));
            config.Add(element);
        }

        // XDocument.Save writes the tree to the path and replaces any existing file there.
        root.Save(filePath);
    }

    /// <summary>
    /// Reads each section by element name from directly under the root. Unknown elements and the
    /// GUI section are skipped, and a missing element falls back to the same default Save would
    /// use. An element that is present but empty yields "" rather than the default, because the ??
    /// only covers a missing element.
    /// </summary>
    public ConfigDocument Load(string filePath)
    {
        var document = XDocument.Load(filePath);
        // The root element's name is not checked, so any root with matching child sections loads.
        var root = document.Root ?? throw new InvalidOperationException("Invalid configuration file.");
        var result = new ConfigDocument();

        foreach (var pos in root.Elements("POS"))
        {
            var row = new ConfigRow();
            row.Values["CommType"] = pos.Element("CommType")?.Value ?? "Ethernet";
            row.Values["Port"] = pos.Element("Port")?.Value ?? Defaults.PosPort;
            row.Values["Protocol"] = pos.Element("Protocol")?.Value ?? "PCC";
            row.Values["VolumeDP"] = pos.Element("VolumeDP")?.Value ?? "3";
            row.Values["DollarDP"] = pos.Element("DollarDP")?.Value ?? "2";
            row.Values["PPUDP"] = pos.Element("PPUDP")?.Value ?? "3";
            // Runs after the reads, so the protocol just read from the file picks which defaults
            // apply and they see the loaded values.
            ApplyPosDefaults(row);
            result.PosRows.Add(row);
        }

        foreach (var channel in root.Elements("DISPENSERCHANNEL"))
        {
            var protocol = channel.Element("Protocol")?.Value ?? "Generic";
            // A missing or non-numeric ChannelID becomes 1. The factory seeds every key, including
            // the protocol's channel defaults, before the file values below overwrite them.
            var channelRow = CreateDispenserChannel(ParseInt(channel.Element("ChannelID")?.Value, 1), protocol);
            var commType = channel.Element("CommType")?.Value ?? "Ethernet";
            channelRow.Values["CommType"] = commType;
            // For serial, the port is taken from Port, then IPAddress, then COM1, and stored under
            // both keys, matching Save's fallback. For other comm types, Port keeps the factory
            // value COM1.
            if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                var port = channel.Element("Port")?.Value ?? channel.Element("IPAddress")?.Value ?? "COM1";
                channelRow.Values["Port"] = port;
                channelRow.Values["IPAddress"] = port;
            }
            else
            {
                channelRow.Values["IPAddress"] = channel.Element("IPAddress")?.Value
                    ?? Defaults.IpForDispenserProtocol(protocol);
            }

            channelRow.Values["Protocol"] = protocol;
            channelRow.Values["VolumeDP"] = channel.Element("VolumeDP")?.Value ?? "3";
            channelRow.Values["DollarDP"] = channel.Element("DollarDP")?.Value ?? "2";
            channelRow.Values["PPUDP"] = channel.Element("PPUDP")?.Value ?? "3";
            // An alternate element name is accepted when the main one is absent, and the main name
            // wins when both exist. REARMNOFLOW text such as "true" is stored as "1".
            channelRow.Values["DriveAwayForceStopSeconds"] = channel.Element("DriveAwayForceStopSeconds")?.Value
                ?? channel.Element("DriveAwayForceStop")?.Value ?? "0";
            channelRow.Values["REARMNOFLOW"] = NormalizeBool(channel.Element("REARMNOFLOW")?.Value
                ?? channel.Element("REARMONNOFLOW")?.Value ?? "1");

            // A protocol field is set only when an element with exactly that name exists, since
            // XName matching is case-sensitive; absent fields keep the factory value. Field order
            // does not matter when reading, so no sorting is done here.
            if (ProtocolRegistry.TryGetDispenser(protocol, out var channelProtocol))
            {
                foreach (var field in channelProtocol.ChannelFields())
                {
                    var exact = channel.Element(field.Name);
                    if (exact is not null)
                    {
                        channelRow.Values[field.Name] = NormalizeBool(exact.Value);
                    }
                }

                // Runs last, over both the factory and loaded values.
                channelProtocol.ApplyChannelDefaults(channelRow.Values);
            }

            var settings = channel.Element("PumpSettings");
            if (settings is not null)
            {
                foreach (var positionXml in settings.Elements("Dispenser"))
                {
                    // A missing or non-numeric No becomes the position's index plus one; for
                    // example, the third Dispenser without No gets 3. Passing the channel values
                    // lets the protocol's position fields inherit the channel's settings.
                    var position = CreateDispenserPosition(protocol, ParseInt(positionXml.Attribute("No")?.Value, channelRow.Positions.Count + 1), channelRow.Values);
                    // Each decimal-places value comes from the position element, then the
                    // channel's loaded value, then the constant.
                    position.Values["VolumeDP"] = positionXml.Element("VolumeDP")?.Value
                        ?? V(channelRow.Values, "VolumeDP", "3");
                    position.Values["DollarDP"] = positionXml.Element("DollarDP")?.Value
                        ?? V(channelRow.Values, "DollarDP", "2");
                    position.Values["PPUDP"] = positionXml.Element("PPUDP")?.Value
                        ?? V(channelRow.Values, "PPUDP", "3");

                    // Same exact-name pass as for the channel, followed by the position defaults,
                    // which run over the loaded values.
                    if (ProtocolRegistry.TryGetDispenser(protocol, out var dispenserProtocol))
                    {
                        foreach (var field in dispenserProtocol.PositionFields())
                        {
                            var exact = positionXml.Element(field.Name);
                            if (exact is not null)
                            {
                                position.Values[field.Name] = NormalizeBool(exact.Value);
                            }
                        }

                        dispenserProtocol.ApplyPositionDefaults(position.Values);
                    }

                    channelRow.Positions.Add(position);
                }
            }

            result.DispenserChannels.Add(channelRow);
        }

        foreach (var reader in root.Elements("READERCHANNEL"))
        {
            var protocol = reader.Element("Protocol")?.Value ?? "CONEXXUS";
            // A reader channel with a missing or non-numeric ChannelID gets 1, as dispenser
            // channels do.
            var channelRow = CreateReaderChannel(ParseInt(reader.Element("ChannelID")?.Value, 1), protocol);
            channelRow.Values["Protocol"] = protocol;
            channelRow.Values["CommType"] = reader.Element("CommType")?.Value ?? "Ethernet";
            channelRow.Values["Port"] = reader.Element("Port")?.Value ?? Defaults.ReaderPort;

            if (ProtocolRegistry.TryGetReader(protocol, out var channelProtocol))
            {
                foreach (var field in channelProtocol.ChannelFields())
                {
                    // When the exact element is missing, ReaderChannelAliasElement tries alternate
                    // names for a few fields.
                    var exact = reader.Element(field.Name) ?? ReaderChannelAliasElement(reader, field.Name);
                    if (exact is not null)
                    {
                        channelRow.Values[field.Name] = NormalizeBool(exact.Value);
                    }
                }

                channelProtocol.ApplyChannelDefaults(channelRow.Values);
            }

            var settings = reader.Element("ReaderSettings");
            if (settings is not null)
            {
                foreach (var readerXml in settings.Elements("Reader"))
                {
                    // Reader numbering falls back the same way as positions: the second Reader
                    // without No gets 2.
                    var row = CreateReader(protocol, ParseInt(readerXml.Attribute("No")?.Value, channelRow.Readers.Count + 1));
                    if (ProtocolRegistry.TryGetReader(protocol, out var readerProtocol))
                    {
                        foreach (var field in readerProtocol.ReaderFields())
                        {
                            // For example, with options YES and NO and element text "1",
                            // NormalizeBool("YES") equals "1", so "YES" is stored. Text "true"
                            // also maps to "YES". Text "2" matches no option, FirstOrDefault gives
                            // null, and "2" is stored.
                            var exact = readerXml.Element(field.Name);
                            if (exact is not null)
                            {
                                // Save writes a YES/NO option as 1/0, so the option that
                                // normalises to the stored value is taken back.
                                var value = NormalizeBool(exact.Value);
                                row.Values[field.Name] = field.Options?.FirstOrDefault(o => NormalizeBool(o) == value) ?? value;
                            }
                        }

                        // Reader defaults run after all file fields are in place.
                        readerProtocol.ApplyDefaults(row.Values);
                    }

                    channelRow.Readers.Add(row);
                }
            }

            result.ReaderChannels.Add(channelRow);
        }

        foreach (var atg in root.Elements("ATG"))
        {
            // The Protocol element is read twice with the same fallback, once to pick the
            // factory's protocol defaults and once to store the value.
            var row = CreateAtg(atg.Element("Protocol")?.Value ?? "VR350");
            var comm = atg.Element("CommType")?.Value ?? "Ethernet";
            row.Values["ID"] = atg.Element("ID")?.Value ?? "1";
            row.Values["Protocol"] = atg.Element("Protocol")?.Value ?? "VR350";
            row.Values["CommType"] = comm;
            // The default port depends on comm type: COM1 for serial, the ATG TCP default
            // otherwise.
            row.Values["Port"] = atg.Element("Port")?.Value
                ?? (comm.Equals("Serial", StringComparison.OrdinalIgnoreCase) ? "COM1" : Defaults.AtgPort);

            // Only the matching branch is overwritten; the row still keeps the factory IPAddress
            // when serial, and keeps no serial settings when not serial unless the protocol
            // defaults add them.
            if (comm.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                row.Values["Baud"] = atg.Element("Baud")?.Value ?? "9600";
                row.Values["Parity"] = atg.Element("Parity")?.Value ?? "None";
                row.Values["DataBits"] = atg.Element("DataBits")?.Value ?? "8";
                row.Values["StopBits"] = atg.Element("StopBits")?.Value ?? "1";
            }
            else
            {
                row.Values["IPAddress"] = atg.Element("IPAddress")?.Value ?? "192.168.0.210";
            }

            var tanks = atg.Element("TANKS");
            if (tanks is not null)
            {
                foreach (var tank in tanks.Elements("TANK"))
                {
                    // A tank ID is taken from the ID attribute, a lowercase id attribute, or an ID
                    // child element, in that order. Failing all three, or when the text is not
                    // numeric, the ID is the tank's index plus one; for example, a second bare
                    // TANK gets 2.
                    var idText = tank.Attribute("ID")?.Value ?? tank.Attribute("id")?.Value
                        ?? tank.Element("ID")?.Value ?? (row.Tanks.Count + 1).ToString();
                    row.Tanks.Add(CreateAtgTank(ParseInt(idText, row.Tanks.Count + 1)));
                }
            }

            result.Atgs.Add(row);
        }

        foreach (var sign in root.Elements("PRICESIGN"))
        {
            var protocol = sign.Element("Protocol")?.Value ?? "GENERIC";
            // Unlike dispenser and reader channels, a missing price-sign ChannelID falls back to
            // the sign's index plus one, so two unnumbered signs get 1 and 2.
            var row = CreatePriceSign(ParseInt(sign.Element("ChannelID")?.Value, result.PriceSigns.Count + 1), protocol);
            var comm = sign.Element("CommType")?.Value ?? "Ethernet";
            row.Values["Protocol"] = protocol;
            row.Values["CommType"] = comm;
            // The serial settings below are overwritten only for serial signs; otherwise the
            // protocol-based baud, parity and data bits from CreatePriceSign stay in the row.
            row.Values["Port"] = sign.Element("Port")?.Value
                ?? (comm.Equals("Serial", StringComparison.OrdinalIgnoreCase) ? "COM1" : Defaults.PriceSignTcpPort);
            row.Values["PPUDP"] = sign.Element("PPUDP")?.Value ?? "3";

            if (comm.Equals("Serial", StringComparison.OrdinalIgnoreCase))
            {
                row.Values["Baud"] = sign.Element("Baud")?.Value ?? "9600";
                row.Values["Parity"] = sign.Element("Parity")?.Value ?? "None";
                row.Values["DataBits"] = sign.Element("DataBits")?.Value ?? "8";
                row.Values["StopBits"] = sign.Element("StopBits")?.Value ?? "1";
            }
            else
            {
                row.Values["IPAddress"] = sign.Element("IPAddress")?.Value ?? "127.0.0.1";
            }

            result.PriceSigns.Add(row);
        }

        return result;
    }

    /// <summary>
    /// Starts with the same values Load uses for missing POS elements, then applies the defaults of
    /// the row's protocol.
    /// </summary>
    public static ConfigRow CreatePosRow()
    {
        var row = new ConfigRow
        {
            Values =
            {
                ["CommType"] = "Ethernet",
                ["Port"] = Defaults.PosPort,
                ["Protocol"] = "PCC",
                ["VolumeDP"] = "3",
                ["DollarDP"] = "2",
                ["PPUDP"] = "3"
            }
        };

        ApplyPosDefaults(row);

        return row;
    }

    /// <summary>
    /// Both IPAddress and Port are seeded, so a later switch of comm type already has a value for
    /// either key. The protocol's channel defaults run last.
    /// </summary>
    public static DispenserChannelConfig CreateDispenserChannel(int id, string protocol)
    {
        var row = new DispenserChannelConfig { ChannelId = id };
        row.Values["CommType"] = "Ethernet";
        row.Values["Protocol"] = protocol;
        row.Values["IPAddress"] = Defaults.IpForDispenserProtocol(protocol);
        row.Values["Port"] = "COM1";
        row.Values["VolumeDP"] = "3";
        row.Values["DollarDP"] = "2";
        row.Values["PPUDP"] = "3";
        row.Values["DriveAwayForceStopSeconds"] = "0";
        row.Values["REARMNOFLOW"] = "1";
        if (ProtocolRegistry.TryGetDispenser(protocol, out var protocolDefinition))
        {
            protocolDefinition.ApplyChannelDefaults(row.Values);
        }

        return row;
    }

    /// <summary>
    /// Position fields take the channel's value of the same name when it is non-blank, and the
    /// field default otherwise. For example, if the channel holds a position field "X" = "1", a new
    /// position gets "1" rather than the default. A null channelValues gives the constants for
    /// decimal places and field defaults for everything else.
    /// </summary>
    public static ConfigRow CreateDispenserPosition(string protocol, int number, IDictionary<string, string>? channelValues)
    {
        var row = new ConfigRow();
        row.Values["DispNo"] = number.ToString();
        row.Values["Protocol"] = protocol;
        row.Values["VolumeDP"] = channelValues is null ? "3" : V(channelValues, "VolumeDP", "3");
        row.Values["DollarDP"] = channelValues is null ? "2" : V(channelValues, "DollarDP", "2");
        row.Values["PPUDP"] = channelValues is null ? "3" : V(channelValues, "PPUDP", "3");

        if (ProtocolRegistry.TryGetDispenser(protocol, out var protocolDefinition))
        {
            foreach (var field in protocolDefinition.PositionFields())
            {
                // A blank channel value counts as absent, so it never hides the field default.
                if (channelValues is not null && channelValues.TryGetValue(field.Name, out var inherited) && !string.IsNullOrWhiteSpace(inherited))
                {
                    row.Values[field.Name] = inherited;
                    continue;
                }

                row.Values[field.Name] = field.DefaultValue;
            }

            protocolDefinition.ApplyPositionDefaults(row.Values);
        }

        return row;
    }

    /// <summary>
    /// Only protocol, comm type and port are seeded before the protocol's channel defaults run.
    /// </summary>
    public static ReaderChannelConfig CreateReaderChannel(int id, string protocol)
    {
        var row = new ReaderChannelConfig { ChannelId = id };
        row.Values["Protocol"] = protocol;
        row.Values["CommType"] = "Ethernet";
        row.Values["Port"] = Defaults.ReaderPort;
        if (ProtocolRegistry.TryGetReader(protocol, out var protocolDefinition))
        {
            protocolDefinition.ApplyChannelDefaults(row.Values);
        }

        return row;
    }

    /// <summary>
    /// IPAddress and Port are seeded for Ethernet; serial line settings come only from the protocol
    /// defaults or a loaded file.
    /// </summary>
    public static AtgConfig CreateAtg(string protocol = "VR350")
    {
        var row = new AtgConfig();
        row.Values["ID"] = "1";
        row.Values["Protocol"] = protocol;
        row.Values["CommType"] = "Ethernet";
        row.Values["IPAddress"] = "192.168.0.210";
        row.Values["Port"] = Defaults.AtgPort;
        if (ProtocolRegistry.TryGetAtg(protocol, out var protocolDefinition))
        {
            protocolDefinition.ApplyDefaults(row.Values);
        }

        return row;
    }

    /// <summary>
    /// A tank holds only its ID, the number as text.
    /// </summary>
    public static ConfigRow CreateAtgTank(int number)
    {
        return new ConfigRow { Values = { ["ID"] = number.ToString() } };
    }

    /// <summary>
    /// Serial settings are derived from the protocol string, matched case-insensitively. Any
    /// protocol other than GENERIC gets serial on COM1, with 9600 baud, None parity, 8 data bits
    /// and 3 PPUDP unless it is one of the protocols listed below. A baud chain is checked before
    /// the fallback of 9600.
    /// </summary>
    public static PriceSignConfig CreatePriceSign(int channelId, string protocol = "GENERIC")
    {
        var row = new PriceSignConfig
        {
            ChannelId = channelId,
            Values =
            {
                ["ChannelID"] = channelId.ToString(),
                ["Protocol"] = protocol
            }
        };
        // Only GENERIC gets Ethernet and the TCP port; any other string, including an unknown one,
        // gets serial on COM1.
        var isGeneric = protocol.Equals("GENERIC", StringComparison.OrdinalIgnoreCase);
        row.Values["CommType"] = isGeneric ? "Ethernet" : "Serial";
        row.Values["Port"] = isGeneric ? Defaults.PriceSignTcpPort : "COM1";
        row.Values["Baud"] = protocol.Equals("BEVER", StringComparison.OrdinalIgnoreCase)
            ? "19200" : protocol.Equals("PWM", StringComparison.OrdinalIgnoreCase)
                     || protocol.Equals("SKYLINE", StringComparison.OrdinalIgnoreCase)
                     || protocol.Equals("PASSPORTCOMPATIBLE", StringComparison.OrdinalIgnoreCase) ? "1200" : "9600";
        row.Values["Parity"] = protocol.Equals("BEVER", StringComparison.OrdinalIgnoreCase)
                               || protocol.Equals("PWM", StringComparison.OrdinalIgnoreCase) ? "Even" : "None";
        row.Values["DataBits"] = protocol.Equals("PWM", StringComparison.OrdinalIgnoreCase) ? "7" : "8";
        row.Values["StopBits"] = "1";
        // IPAddress is seeded even for serial signs, so switching the sign to Ethernet has a value
        // ready.
        row.Values["IPAddress"] = "127.0.0.1";
        row.Values["PPUDP"] = protocol.Equals("SKYLINE", StringComparison.OrdinalIgnoreCase) ? "2" : "3";
        return row;
    }

    /// <summary>
    /// Every reader field is seeded with its default before ApplyDefaults runs, so a known protocol
    /// leaves no reader field key missing.
    /// </summary>
    public static ConfigRow CreateReader(string protocol, int number)
    {
        var row = new ConfigRow();
        row.Values["ReaderNo"] = number.ToString();
        row.Values["Protocol"] = protocol;
        if (ProtocolRegistry.TryGetReader(protocol, out var protocolDefinition))
        {
            foreach (var field in protocolDefinition.ReaderFields())
            {
                row.Values[field.Name] = field.DefaultValue;
            }

            protocolDefinition.ApplyDefaults(row.Values);
        }

        return row;
    }

    /// <summary>
    /// When the row's Protocol is missing or blank, the defaults for PCC are applied.
    /// </summary>
    private static void ApplyPosDefaults(ConfigRow row)
    {
        if (ProtocolRegistry.TryGetPos(V(row.Values, "Protocol", "PCC"), out var protocolDefinition))
        {
            protocolDefinition.ApplyDefaults(row.Values);
        }
    }

    /// <summary>
    /// Writes one protocol field: the row value, or the field default when the key is missing or
    /// blank. The element is skipped when that is still blank. The final NormalizeBool covers a
    /// default such as "true", which V returns without normalizing; for example, "Yes" is written
    /// as &lt;Field&gt;1&lt;/Field&gt;.
    /// </summary>
    private static void AddIfPresent(XElement parent, IDictionary<string, string> values, FieldDefinition field)
    {
        var value = V(values, field.Name, field.DefaultValue);
        if (string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        // A MODEL of NONE is not written, so on Load that field keeps whatever the factory and
        // protocol defaults give it.
        if (field.Name.Equals("MODEL", StringComparison.OrdinalIgnoreCase) &&
            value.Equals("NONE", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        parent.Add(new XElement(field.Name, NormalizeBool(value)));
    }

    /// <summary>
    /// A present, non-blank value is returned trimmed and with true/yes/false/no turned into 1/0;
    /// anything else returns the fallback untouched. For example, " yes " gives "1", and "   "
    /// gives the fallback.
    /// </summary>
    private static string V(IDictionary<string, string> values, string key, string fallback)
    {
        return values.TryGetValue(key, out var value) && !string.IsNullOrWhiteSpace(value) ? NormalizeBool(value) : fallback;
    }

    /// <summary>
    /// Uses int.TryParse with the current culture; null, non-numeric text and values outside the
    /// int range all return the fallback. For example, "12" gives 12 and "abc" gives the fallback.
    /// </summary>
    private static int ParseInt(string? text, int fallback)
    {
        return int.TryParse(text, out var parsed) ? parsed : fallback;
    }

    /// <summary>
    /// Trims the text, then maps true or yes to "1" and false or no to "0", case-insensitively. Any
    /// other text is returned trimmed, so " Yes " gives "1" and " 2 " gives "2".
    /// </summary>
    private static string NormalizeBool(string value)
    {
        var trimmed = value.Trim();
        if (trimmed.Equals("true", StringComparison.OrdinalIgnoreCase) ||
            trimmed.Equals("yes", StringComparison.OrdinalIgnoreCase))
        {
            return "1";
        }

        if (trimmed.Equals("false", StringComparison.OrdinalIgnoreCase) ||
            trimmed.Equals("no", StringComparison.OrdinalIgnoreCase))
        {
            return "0";
        }

        return trimmed;
    }

    /// <summary>
    /// For five reader-channel fields, alternate element names are tried in the listed order and
    /// the first one present wins. Any other field name returns null, so only the exact name is
    /// used for it.
    /// </summary>
    private static XElement? ReaderChannelAliasElement(XElement channel, string fieldName)
    {
        return fieldName switch
        {
            "ManualFallbackMagSoftKeyEnabled" => channel.Element("HouseCardMagSoftKeyEnabled")
                                                 ?? channel.Element("PrivateLabelMagSoftKeyEnabled"),
            "ManualFallbackMagSoftKeyId" => channel.Element("HouseCardMagSoftKeyId")
                                            ?? channel.Element("HouseCardMagSoftKey")
                                            ?? channel.Element("PrivateLabelMagSoftKeyId"),
            "ManualFallbackMagSoftKeyText" => channel.Element("HouseCardMagSoftKeyText")
                                              ?? channel.Element("PrivateLabelMagSoftKeyText"),
            "ManualFallbackMagCancelSoftKeyId" => channel.Element("HouseCardMagCancelSoftKeyId")
                                                  ?? channel.Element("HouseCardMagBackSoftKeyId")
                                                  ?? channel.Element("PrivateLabelMagCancelSoftKeyId"),
            "ManualFallbackMagCancelSoftKeyText" => channel.Element("HouseCardMagCancelSoftKeyText")
                                                    ?? channel.Element("HouseCardMagBackSoftKeyText")
                                                    ?? channel.Element("PrivateLabelMagCancelSoftKeyText"),
            _ => null
        };
    }
}
