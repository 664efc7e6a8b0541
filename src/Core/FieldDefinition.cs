/*
 * Describes one editable setting: its stored name, display label, kind, default value and sort
 * order. Choices are given either as plain strings or as label/value pairs. The pairs constructor
 * always sets Kind to Combo. The other two constructors leave Pairs null, and the first also
 * leaves Options null. A null default becomes an empty string.
 */
using System.Collections.Generic;

namespace FD2Configuration.Core;

public sealed class OptionItem
{
    public string Label { get; }
    public string Value { get; }

    public OptionItem(string label, string value)
    {
        Label = label;
        Value = value;
    }

    /// <summary>
    /// A control that displays items through ToString shows the Label here, not the Value.
    /// </summary>
    public override string ToString() => Label;
}

public sealed class FieldDefinition
{
    public string Name { get; }
    public string Label { get; }
    public FieldKind Kind { get; }
    public IReadOnlyList<string>? Options { get; }
    public IReadOnlyList<OptionItem>? Pairs { get; }
    public string DefaultValue { get; }
    public int Order { get; }

    public FieldDefinition(string name, string label, FieldKind kind, string defaultValue = "", int order = 0)
    {
        Name = name; Label = label; Kind = kind; DefaultValue = defaultValue ?? ""; Order = order;
    }

    public FieldDefinition(string name, string label, FieldKind kind, IReadOnlyList<string> options, string defaultValue = "", int order = 0)
    {
        Name = name; Label = label; Kind = kind; Options = options; DefaultValue = defaultValue ?? ""; Order = order;
    }

    public FieldDefinition(string name, string label, IReadOnlyList<OptionItem> pairs, string defaultValue = "", int order = 0)
    {
        Name = name; Label = label; Kind = FieldKind.Combo; Pairs = pairs; DefaultValue = defaultValue ?? ""; Order = order;
    }
}
