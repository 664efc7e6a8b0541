/*
 * Defines two tank-gauge protocols, INCON and VR250, that describe identical serial settings: ID,
 * baud, data bits, stop bits and parity. Fields() lists each setting with its kind, default and a
 * trailing integer running 0 to 4, and ApplyDefaults writes those same defaults into a settings
 * dictionary. The default literals are repeated in both methods, so a changed default must be
 * edited in both places in both classes.
 */
using FD2Configuration.Core;

namespace FD2Configuration.Protocols.Atg;

public sealed class INCON : IAtgProtocol
{
    /// <summary>
    /// Key and MachineKey both come from nameof, so renaming the class changes both strings.
    /// </summary>
    public string Key => nameof(INCON);
    public string MachineKey => nameof(INCON);

    /// <summary>
    /// A new list is built on every call, so callers may change it without affecting later calls.
    /// </summary>
    public IEnumerable<FieldDefinition> Fields() => new List<FieldDefinition>
    {
        new("ID", "ID", FieldKind.Integer, "1", 0),
        new("Baud", "Baud", FieldKind.Integer, "9600", 1),
        new("DataBits", "Data Bits", FieldKind.Integer, "8", 2),
        new("StopBits", "Stop Bits", FieldKind.Text, "1", 3),
        new("Parity", "Parity", FieldKind.Combo, new List<string> { "None", "Odd", "Even" }, "None", 4)
    };

    /// <summary>
    /// A setting is treated as missing when its key is absent or its value is empty or whitespace.
    /// Any other value is kept unchecked, so {"Baud":" ","ID":"abc"} becomes Baud "9600" and ID
    /// stays "abc".
    /// </summary>
    public void ApplyDefaults(IDictionary<string, string> values)
    {
        if (!values.ContainsKey("ID") || string.IsNullOrWhiteSpace(values["ID"])) values["ID"] = "1";
        if (!values.ContainsKey("Baud") || string.IsNullOrWhiteSpace(values["Baud"])) values["Baud"] = "9600";
        if (!values.ContainsKey("DataBits") || string.IsNullOrWhiteSpace(values["DataBits"])) values["DataBits"] = "8";
        if (!values.ContainsKey("StopBits") || string.IsNullOrWhiteSpace(values["StopBits"])) values["StopBits"] = "1";
        if (!values.ContainsKey("Parity") || string.IsNullOrWhiteSpace(values["Parity"])) values["Parity"] = "None";
    }
}

public sealed class VR250 : IAtgProtocol
{
    public string Key => nameof(VR250);
    public string MachineKey => nameof(VR250);

    public IEnumerable<FieldDefinition> Fields() => new List<FieldDefinition>
    {
        new("ID", "ID", FieldKind.Integer, "1", 0),
        new("Baud", "Baud", FieldKind.Integer, "9600", 1),
        new("DataBits", "Data Bits", FieldKind.Integer, "8", 2),
        new("StopBits", "Stop Bits", FieldKind.Text, "1", 3),
        new("Parity", "Parity", FieldKind.Combo, new List<string> { "None", "Odd", "Even" }, "None", 4)
    };

    /// <summary>
    /// Matches INCON.ApplyDefaults key for key and value for value.
    /// </summary>
    public void ApplyDefaults(IDictionary<string, string> values)
    {
        if (!values.ContainsKey("ID") || string.IsNullOrWhiteSpace(values["ID"])) values["ID"] = "1";
        if (!values.ContainsKey("Baud") || string.IsNullOrWhiteSpace(values["Baud"])) values["Baud"] = "9600";
        if (!values.ContainsKey("DataBits") || string.IsNullOrWhiteSpace(values["DataBits"])) values["DataBits"] = "8";
        if (!values.ContainsKey("StopBits") || string.IsNullOrWhiteSpace(values["StopBits"])) values["StopBits"] = "1";
        if (!values.ContainsKey("Parity") || string.IsNullOrWhiteSpace(values["Parity"])) values["Parity"] = "None";
    }
}
