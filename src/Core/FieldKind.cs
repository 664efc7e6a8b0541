namespace FD2Configuration.Core;

/// <summary>
/// The control a protocol field is shown with: a text box for Text and Integer, a check box for
/// Check and a combo for Combo.
/// </summary>
public enum FieldKind
{
    Text,
    Integer,
    Check,
    Combo
}
