/*
 * Builds the form's field cells, which read and write string values in the configuration model's
 * dictionaries, and handles the window's buttons. Each combo helper normalizes the stored value to
 * one of its options and writes it back as soon as the combo is created. Each later change is
 * written to the dictionary before the optional callback runs. The button handlers change the
 * shared `document`, call the matching Render method and then set the tab selection again.
 * Lantronix discovery keeps its results in `lantronixDevices` and the user's pick in
 * `selectedLantronixDevice`, and both are reset at the start of every scan.
 */
namespace FD2Configuration;

using System.Runtime.Versioning;
using System.Net.NetworkInformation;
using FD2Configuration.Core;
using FD2Configuration.Models;
using FD2Configuration.Persistence;
using FDUtils;
using FDUtils.Lantronix;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;

public partial class MainWindow : Window
{
    /// <summary>
    /// The options are raw values. Each item shows the translated text `T(option)` but keeps the
    /// raw value, so the dictionary stores untranslated values. The combo is sized from the
    /// translated options only, and the field box is 28 wider to leave room for its padding.
    /// </summary>
    private void AddCombo(WrapPanel panel, string label, IDictionary<string, string> values, string key, IEnumerable<string> options, Action<string>? changed)
    {
        var optionList = options.ToList();
        var width = ComboWidthFor(optionList.Select(T));
        var border = FieldBox(label, out var content, width + 28);
        var combo = new ComboBox { Width = width };
        foreach (var option in optionList)
        {
            combo.Items.Add(new OptionItem(T(option), option));
        }

        // The stored value is matched case-insensitively. If nothing matches, the first option is
        // used, or the empty string when there are no options. Example: stored "generic" with
        // options ["Generic", "Other"] selects "Generic".
        var current = Get(values, key, optionList.FirstOrDefault() ?? string.Empty);
        var selected = optionList.FirstOrDefault(i => i.Equals(current, StringComparison.OrdinalIgnoreCase))
                      ?? optionList.FirstOrDefault()
                      ?? string.Empty;
        combo.SelectedItem = combo.Items.OfType<OptionItem>().FirstOrDefault(i => i.Value.Equals(selected, StringComparison.OrdinalIgnoreCase));
        // The matched option's own casing is written back, even when the user changes nothing, so
        // a missing key is created with its default. `changed` is not invoked for this initial
        // write.
        values[key] = selected;
        combo.SelectionChanged += (_, _) =>
        {
            if (combo.SelectedItem is not OptionItem item) return;
            var value = item.Value;
            values[key] = value;
            changed?.Invoke(value);
        };
        content.Children.Add(combo);
        panel.Children.Add(border);
    }

    /// <summary>
    /// Like AddCombo, but each option carries a separate label and value, and only the label is
    /// translated. Unlike AddCombo, the width also accounts for the translated field label.
    /// </summary>
    private void AddOptionCombo(WrapPanel panel, string label, IDictionary<string, string> values, string key, IEnumerable<OptionItem> options, Action<string>? changed)
    {
        var sourceItems = options.ToList();
        var optionList = sourceItems.Select(i => new OptionItem(T(i.Label), i.Value)).ToList();
        var width = ComboWidthFor(optionList.Select(i => i.Label).Append(T(label)));
        var border = FieldBox(label, out var content, width + 28);
        var combo = new ComboBox { Width = width };
        foreach (var option in optionList)
        {
            combo.Items.Add(option);
        }

        // The stored value may be an item's value, its translated label or its untranslated source
        // label. Example: source item {Label "Yes", Value "1"} and stored "yes" match through the
        // third test, so "1" is written back.
        var current = Get(values, key, sourceItems.FirstOrDefault()?.Value ?? string.Empty);
        var selected = optionList.FirstOrDefault(i =>
                          i.Value.Equals(current, StringComparison.OrdinalIgnoreCase) ||
                          i.Label.Equals(current, StringComparison.OrdinalIgnoreCase) ||
                          sourceItems.Any(source =>
                              source.Value.Equals(i.Value, StringComparison.OrdinalIgnoreCase) &&
                              source.Label.Equals(current, StringComparison.OrdinalIgnoreCase)))
                      ?? optionList.FirstOrDefault();
        combo.SelectedItem = selected;
        // With an empty option list, `selected` is null and the dictionary is left untouched.
        if (selected is not null)
        {
            values[key] = selected.Value;
        }

        combo.SelectionChanged += (_, _) =>
        {
            if (combo.SelectedItem is not OptionItem item) return;
            values[key] = item.Value;
            changed?.Invoke(item.Value);
        };
        content.Children.Add(combo);
        panel.Children.Add(border);
    }

    /// <summary>
    /// Width 206 and MinHeight 66 match FieldBox's defaults, so check cells line up with combo
    /// cells in the same WrapPanel.
    /// </summary>
    private void AddCheck(WrapPanel panel, string label, IDictionary<string, string> values, string key, Action? changed = null)
    {
        var border = new Border
        {
            Background = Brush.Parse("#111827"),
            BorderBrush = Brush.Parse("#40506A"),
            BorderThickness = new Avalonia.Thickness(0, 0, 1, 1),
            Padding = new Avalonia.Thickness(10, 8, 10, 8),
            Width = 206,
            MinHeight = 66
        };
        var checkBox = new CheckBox
        {
            Content = T(label),
            Foreground = Brush.Parse("#E5E7EB"),
            IsChecked = IsTruthy(Get(values, key, "0")),
            Width = 180,
            Margin = new Avalonia.Thickness(0, 20, 0, 0),
            FontSize = 13
        };
        checkBox.IsCheckedChanged += (_, _) =>
        {
            // An indeterminate (null) state is stored as "0", like unchecked.
            values[key] = checkBox.IsChecked == true ? "1" : "0";
            changed?.Invoke();
        };
        border.Child = checkBox;
        panel.Children.Add(border);
    }

    /// <summary>
    /// True for exactly these four names, compared case-sensitively.
    /// </summary>
    private bool IsManualFallbackDetailField(string fieldName)
        => fieldName is "ManualFallbackMagSoftKeyId"
            or "ManualFallbackMagSoftKeyText"
            or "ManualFallbackMagCancelSoftKeyId"
            or "ManualFallbackMagCancelSoftKeyText";

    /// <summary>
    /// Returns the cell and hands back its inner stack, which already holds the translated label,
    /// so callers add their control below it. Only the right and bottom borders are drawn, so
    /// neighboring cells share single lines.
    /// </summary>
    private Border FieldBox(string label, out StackPanel content, double width = 206)
    {
        var border = new Border
        {
            Background = Brush.Parse("#111827"),
            BorderBrush = Brush.Parse("#40506A"),
            BorderThickness = new Avalonia.Thickness(0, 0, 1, 1),
            Padding = new Avalonia.Thickness(10, 6, 10, 8),
            Width = width,
            MinHeight = 66
        };
        content = new StackPanel { Spacing = 4 };
        content.Children.Add(new TextBlock
        {
            Text = T(label),
            Foreground = Brush.Parse("#C7D2E3"),
            FontSize = 12,
            FontWeight = Avalonia.Media.FontWeight.SemiBold,
            TextWrapping = Avalonia.Media.TextWrapping.Wrap
        });
        border.Child = content;
        return border;
    }

    private static double ComboWidthFor(IEnumerable<string> options)
    {
        // Blank options are ignored, and an empty set counts as length 0.
        var longest = options.Where(o => !string.IsNullOrWhiteSpace(o)).Select(o => o.Length).DefaultIfEmpty(0).Max();
        // Examples: a 20-character longest option gives 20*7.5+52 = 202. Five characters give
        // 89.5, which is raised to 178. Fifty characters give 427, which is cut to 360.
        return Math.Clamp(longest * 7.5 + 52, 178, 360);
    }

    private WrapPanel CreateFieldsPanel() => new()
    {
        Orientation = Orientation.Horizontal,
        Background = Brush.Parse("#1B2638")
    };

    private Border CreateCard() => new()
    {
        Background = Brush.Parse("#1B2638"),
        BorderBrush = Brush.Parse("#40506A"),
        BorderThickness = new Thickness(1),
        CornerRadius = new CornerRadius(4),
        Padding = new Thickness(0),
        Margin = new Thickness(0, 0, 0, 8)
    };

    private Border CreateNestedCard() => new()
    {
        Background = Brush.Parse("#1B2638"),
        BorderBrush = Brush.Parse("#52627D"),
        BorderThickness = new Thickness(1),
        CornerRadius = new CornerRadius(4),
        Padding = new Thickness(0),
        Margin = new Thickness(0, 0, 0, 8)
    };

    private Border RowHeader(string text) => new()
    {
        Child = new TextBlock
        {
            Text = T(text),
            Foreground = Brush.Parse("#F8FAFC"),
            FontSize = 13,
            FontWeight = Avalonia.Media.FontWeight.SemiBold
        },
        Background = Brush.Parse("#27364E"),
        BorderBrush = Brush.Parse("#52627D"),
        BorderThickness = new Thickness(0, 0, 0, 1),
        Padding = new Thickness(10, 7)
    };

    private TextBlock SecondaryText(string text) => new()
    {
        Text = T(text),
        Foreground = Brush.Parse("#CBD5E1"),
        FontSize = 13,
        Margin = new Thickness(10, 9, 10, 10)
    };

    /// <summary>
    /// The picker opens in the data root folder when it can be resolved. Cancelling the picker
    /// returns without any status message.
    /// </summary>
    private async void SaveButton_Click(object? sender, RoutedEventArgs e)
    {
        var suggestedStartLocation = await GetDefaultConfigFolderAsync();
        var file = await StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = T("Save Configuration File"),
            SuggestedFileName = "config.xml",
            SuggestedStartLocation = suggestedStartLocation,
            DefaultExtension = "xml",
            FileTypeChoices =
            [
                new("XML Files") { Patterns = ["*.xml"] },
                FilePickerFileTypes.All
            ]
        });
        if (file is null)
        {
            return;
        }

        try
        {
            xmlStore.Save(file.Path.LocalPath, document);
            SetStatus("Configuration saved.");
        }
        catch (Exception ex)
        {
            // A refused document and a failed write are both reported here. Newlines are
            // flattened so the status stays on one line.
            SetStatus("Configuration not saved: " + ex.Message.Replace(Environment.NewLine, " "));
        }
    }

    /// <summary>
    /// The loaded file replaces the contents of the existing `document` instance list by list,
    /// rather than replacing the instance.
    /// </summary>
    private async void LoadButton_Click(object? sender, RoutedEventArgs e)
    {
        var suggestedStartLocation = await GetDefaultConfigFolderAsync();
        var files = await StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = T("Load Configuration File"),
            AllowMultiple = false,
            SuggestedStartLocation = suggestedStartLocation,
            FileTypeFilter =
            [
                new("XML Files") { Patterns = ["*.xml"] },
                FilePickerFileTypes.All
            ]
        });
        var file = files.FirstOrDefault();
        if (file is null)
        {
            return;
        }

        // The file is read before anything is cleared, so if Load throws, the current settings
        // stay as they were and the error is reported.
        ConfigDocument loaded;
        try
        {
            loaded = xmlStore.Load(file.Path.LocalPath);
        }
        catch (Exception ex)
        {
            SetStatus("Configuration not loaded: " + ex.Message.Replace(Environment.NewLine, " "));
            return;
        }
        // Each of the five lists is emptied and refilled from the loaded document, then the whole
        // UI is rendered again.
        document.PosRows.Clear();
        document.DispenserChannels.Clear();
        document.ReaderChannels.Clear();
        document.Atgs.Clear();
        document.PriceSigns.Clear();
        document.PosRows.AddRange(loaded.PosRows);
        document.DispenserChannels.AddRange(loaded.DispenserChannels);
        document.ReaderChannels.AddRange(loaded.ReaderChannels);
        document.Atgs.AddRange(loaded.Atgs);
        document.PriceSigns.AddRange(loaded.PriceSigns);
        RenderAll();
        SetStatus("Configuration loaded.");
    }

    /// <summary>
    /// Any failure in creating or resolving the data root gives null, so the picker opens with no
    /// suggested start folder.
    /// </summary>
    private async Task<IStorageFolder?> GetDefaultConfigFolderAsync()
    {
        try
        {
            Paths.EnsureDataRoot();
            return await StorageProvider.TryGetFolderFromPathAsync(Paths.DataRoot);
        }
        catch
        {
            return null;
        }
    }

    private void HelpButton_Click(object? sender, RoutedEventArgs e)
    {
        var baseDirectory = AppContext.BaseDirectory;
        // Any language other than "es" or "fr" uses "helper.html".
        var fileName = currentLanguage switch
        {
            "es" => "helper.es.html",
            "fr" => "helper.fr.html",
            _ => "helper.html"
        };
        // The three folders are searched in this order, and the first existing file is opened.
        var candidates = new[]
        {
            Path.Combine(baseDirectory, "Resources", fileName),
            Path.Combine(baseDirectory, fileName),
            Path.Combine(baseDirectory, "Docs", fileName)
        };
        foreach (var candidate in candidates)
        {
            if (File.Exists(candidate))
            {
                OpenPath(candidate);
                return;
            }
        }

        SetStatus("Help file not found.");
    }

    private void AddPosButton_Click(object? sender, RoutedEventArgs e)
    {
        document.PosRows.Add(XmlConfigStore.CreatePosRow());
        RenderPosRows();
    }

    private void RemovePosButton_Click(object? sender, RoutedEventArgs e)
    {
        // Removes only the last row. On an empty list nothing is removed, but the rows are still
        // rendered again.
        if (document.PosRows.Count > 0)
        {
            document.PosRows.RemoveAt(document.PosRows.Count - 1);
        }
        RenderPosRows();
    }

    private void AddDispenserChannelButton_Click(object? sender, RoutedEventArgs e)
    {
        // The existing channels are reordered before NextId derives a new id from their ids. The
        // new channel is appended with the "Generic" protocol, and its tab is selected.
        ReorderDispenserChannels();
        var nextId = NextId(document.DispenserChannels.Select(c => c.ChannelId));
        document.DispenserChannels.Add(XmlConfigStore.CreateDispenserChannel(nextId, "Generic"));
        RenderDispenserChannels();
        DispenserTabs.SelectedIndex = document.DispenserChannels.Count - 1;
    }

    private void RemoveDispenserChannelButton_Click(object? sender, RoutedEventArgs e)
    {
        var index = DispenserTabs.SelectedIndex;
        if (index < 0 || index >= document.DispenserChannels.Count)
        {
            return;
        }

        document.DispenserChannels.RemoveAt(index);
        ReorderDispenserChannels();
        RenderDispenserChannels();
        // The selection stays at the same index, or moves to the new last channel. Example:
        // removing index 2 of three channels selects index 1. If no channels remain, this sets -1,
        // which leaves no tab selected.
        DispenserTabs.SelectedIndex = Math.Min(index, document.DispenserChannels.Count - 1);
    }

    private void AddFuelingPositionsButton_Click(object? sender, RoutedEventArgs e)
    {
        var index = DispenserTabs.SelectedIndex;
        if (index < 0 || index >= document.DispenserChannels.Count)
        {
            SetStatus("Select a dispenser channel first.");
            return;
        }

        var channel = document.DispenserChannels[index];
        var protocol = Get(channel.Values, "Protocol", "Generic");
        // The count is parsed with bounds 1 and 64 and written back into the box, so the box shows
        // the value actually used.
        var count = ParseCount(DispenserCountBox.Text, 1, 64);
        DispenserCountBox.Text = count.ToString();
        // Existing positions are discarded and regenerated as 1..count from the channel's protocol
        // and values, so any edits made to individual positions are lost.
        channel.Positions.Clear();
        for (var position = 1; position <= count; position++)
        {
            channel.Positions.Add(XmlConfigStore.CreateDispenserPosition(protocol, position, channel.Values));
        }

        RenderDispenserChannels();
        DispenserTabs.SelectedIndex = index;
    }

    private void AddReaderChannelButton_Click(object? sender, RoutedEventArgs e)
    {
        ReorderReaderChannels();
        var nextId = NextId(document.ReaderChannels.Select(c => c.ChannelId));
        document.ReaderChannels.Add(XmlConfigStore.CreateReaderChannel(nextId, "CONEXXUS"));
        RenderReaderChannels();
        ReaderTabs.SelectedIndex = document.ReaderChannels.Count - 1;
    }

    private void RemoveReaderChannelButton_Click(object? sender, RoutedEventArgs e)
    {
        var index = ReaderTabs.SelectedIndex;
        if (index < 0 || index >= document.ReaderChannels.Count)
        {
            return;
        }

        document.ReaderChannels.RemoveAt(index);
        ReorderReaderChannels();
        RenderReaderChannels();
        ReaderTabs.SelectedIndex = Math.Min(index, document.ReaderChannels.Count - 1);
    }

    private void AddReadersButton_Click(object? sender, RoutedEventArgs e)
    {
        var index = ReaderTabs.SelectedIndex;
        if (index < 0 || index >= document.ReaderChannels.Count)
        {
            SetStatus("Select a reader channel first.");
            return;
        }

        var channel = document.ReaderChannels[index];
        var protocol = Get(channel.Values, "Protocol", "CONEXXUS");
        // The count is parsed with bounds 1 and 64 and written back into the box, like the
        // dispenser count.
        var count = ParseCount(ReaderCountBox.Text, 1, 64);
        ReaderCountBox.Text = count.ToString();
        // Existing readers are replaced. Unlike dispenser positions, each reader is built from the
        // protocol and its number only, not from the channel's values.
        channel.Readers.Clear();
        for (var reader = 1; reader <= count; reader++)
        {
            channel.Readers.Add(XmlConfigStore.CreateReader(protocol, reader));
        }

        RenderReaderChannels();
        ReaderTabs.SelectedIndex = index;
    }

    private void PopulateLantronixNicCombo()
    {
        LantronixNicCombo.Items.Clear();
        // In each subnet tuple, Item2 is the mask and Item3 is the local IP. The first interface
        // is preselected when any exist.
        foreach (var item in Utils.GetIPv4Subnets())
        {
            LantronixNicCombo.Items.Add(new NicChoice
            {
                LocalIp = item.Item3,
                Mask = item.Item2,
                Display = item.Item3 + " / " + item.Item2
            });
        }
        if (LantronixNicCombo.Items.Count > 0)
        {
            LantronixNicCombo.SelectedIndex = 0;
        }
    }

    private async void LantronixDiscoverButton_Click(object? sender, RoutedEventArgs e)
    {
        try
        {
            // The button is disabled for the duration of the scan. The finally block enables it
            // again on every path, including the early return when no interface is chosen.
            LantronixDiscoverButton.IsEnabled = false;
            // Earlier results and the current selection are cleared before the interface check, so
            // even an attempt that stops there leaves an empty list.
            lantronixDevices.Clear();
            selectedLantronixDevice = null;
            LantronixDevicesPanel.Children.Clear();

            var nic = LantronixNicCombo.SelectedItem as NicChoice;
            if (nic is null)
            {
                SetStatus("Select a network interface.");
                return;
            }

            // The broadcast address for the chosen interface's subnet is derived from its IP and
            // mask. The scan waits 1200 ms for replies and cannot be cancelled.
            var directedBroadcast = ComputeDirectedBroadcast(nic.LocalIp, nic.Mask);
            var devices = await lantronixDiscovery.DiscoverAsync(nic.LocalIp, directedBroadcast, TimeSpan.FromMilliseconds(1200), CancellationToken.None);
            lantronixDevices.AddRange(devices);
            foreach (var device in devices)
            {
                var button = new Button
                {
                    Content = device.DeviceIp + "    " + device.MacAddress + "    " + device.ProductType + "    FW " + device.FirmwareTypeCode,
                    HorizontalContentAlignment = HorizontalAlignment.Left
                };
                button.Classes.Add("secondary");
                button.Classes.Add("lantronix-device");
                ApplyLantronixDeviceButtonVisual(button, false);
                // Each button captures its own device, so a click selects that device and
                // highlights only that button.
                button.Click += (_, _) =>
                {
                    selectedLantronixDevice = device;
                    HighlightSelectedLantronixDevice(button);
                    SetStatus("Selected Lantronix device " + device.DeviceIp + ".");
                };
                LantronixDevicesPanel.Children.Add(button);
            }

            SetStatus(devices.Count == 0 ? "No Lantronix devices responded." : "Discovered " + devices.Count + " Lantronix device(s).");
        }
        catch (Exception ex)
        {
            SetStatus("Lantronix discovery failed: " + ex.Message);
        }
        finally
        {
            LantronixDiscoverButton.IsEnabled = true;
        }
    }
}
