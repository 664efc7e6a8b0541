/*
 * Supplies serial settings for the VR350 ATG protocol. Fields lists five field definitions, each
 * with a default string, and ApplyDefaults fills the same five keys in a caller's dictionary when
 * they are missing or blank. The default strings are written separately in both methods, so
 * changing a default means editing both.
 */
using System.Collections.Generic;
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Atg;

/// <summary>ATG protocol rules for machine key VR350.</summary>
public sealed class VR350 : IAtgProtocol
{
    /// <summary>Protocol identifier and display name.</summary>
    public string Key => "VR350";
    /// <summary>Machine key used to match FD2 devices.</summary>
    public string MachineKey => "VR350";

    /// <summary>Base field definitions.</summary>
    public IEnumerable<FieldDefinition> Fields()
    {
        // Builds a new list on every call; the trailing numbers run 0 to 4 in list order, and
        // Parity also passes its allowed choices.
        return new List<FieldDefinition>
        {
            new("ID", "ID", FieldKind.Integer, "1", 0),
            new("Baud", "Baud", FieldKind.Integer, "9600", 1),
            new("DataBits", "Data Bits", FieldKind.Integer, "8", 2),
            new("StopBits", "Stop Bits", FieldKind.Text, "1", 3),
            new("Parity", "Parity", FieldKind.Combo, new List<string> { "None", "Odd", "Even" }, "None", 4)
        };
    }

    /// <summary>Apply defaults and rules.</summary>
    public void ApplyDefaults(IDictionary<string, string> values)
    {
        // Changes the dictionary in place and keeps non-blank values; a whitespace-only entry
        // counts as missing, so Baud " " becomes "9600".
        if (!values.ContainsKey("ID") || string.IsNullOrWhiteSpace(values["ID"])) values["ID"] = "1";
        if (!values.ContainsKey("Baud") || string.IsNullOrWhiteSpace(values["Baud"])) values["Baud"] = "9600";
        if (!values.ContainsKey("DataBits") || string.IsNullOrWhiteSpace(values["DataBits"])) values["DataBits"] = "8";
        if (!values.ContainsKey("StopBits") || string.IsNullOrWhiteSpace(values["StopBits"])) values["StopBits"] = "1";
        if (!values.ContainsKey("Parity") || string.IsNullOrWhiteSpace(values["Parity"])) values["Parity"] = "None";
    }
}
