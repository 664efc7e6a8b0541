/*
 * Holds string constants naming configuration columns in three groups: communication, PPU-machine
 * and serial-line settings. Each constant's string value, not its identifier, is the literal
 * column name, so editing a value changes the name that every user of the constant sees.
 */
namespace FD2Configuration.Core;

/// <summary>
/// Column name constants shared across the app.
/// </summary>
public static class ColumnNames
{
    // Comm-level columns every protocol needs.
    public const string CommType = "CommType";
    public const string IpAddress = "IPAddress";
    public const string Port = "Port";
    public const string Protocol = "Protocol";

    // PPU-machine columns.
    public const string VolumeDp = "VolumeDP";
    public const string DollarDp = "DollarDP";
    public const string PpuDp = "PPUDP";
    public const string DriveAwayForceStopSeconds = "DriveAwayForceStopSeconds";
    /// <summary>
    /// The value is all uppercase while most others are mixed case, so a case-sensitive lookup must
    /// match it exactly as written.
    /// </summary>
    public const string RearmOnNoFlow = "REARMNOFLOW";
    public const string ReaderNo = "ReaderNo";
    public const string Model = "MODEL";
    public const string QuickChip = "QUICKCHIP";
    /// <summary>
    /// The stored name, TestAutoCompleteEMVTransactions, differs from the identifier, so searching
    /// for the identifier text will not find this column.
    /// </summary>
    public const string AutoCompleteHappyPathTransactions = "TestAutoCompleteEMVTransactions";
    public const string ManualFallbackMagSoftKeyEnabled = "ManualFallbackMagSoftKeyEnabled";
    public const string ManualFallbackMagSoftKeyId = "ManualFallbackMagSoftKeyId";
    public const string ManualFallbackMagSoftKeyText = "ManualFallbackMagSoftKeyText";
    public const string ManualFallbackMagCancelSoftKeyId = "ManualFallbackMagCancelSoftKeyId";
    public const string ManualFallbackMagCancelSoftKeyText = "ManualFallbackMagCancelSoftKeyText";
    /// <summary>
    /// The value contains spaces and a '#' sign, so it can only be matched as this exact text.
    /// </summary>
    public const string NUMOFDISPLAYS = "# of PPU Displays";
    public const string Id = "ID";

    // Serial line settings.
    public const string Baud = "Baud";
    public const string DataBits = "DataBits";
    public const string StopBits = "StopBits";
    public const string Parity = "Parity";
}
