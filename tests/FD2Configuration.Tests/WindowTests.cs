/*
 * UI tests that run the editor window under Avalonia's headless platform and drive it only through
 * its named controls. Each test opens a fresh window, carries out one job by clicking buttons or
 * setting combos and text boxes, then reads back tab headers, field texts, selections and the
 * status line. Fields inside a row panel or tab are found by their visible label. For that reason,
 * after a language switch the labels must be given in the chosen language.
 */
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Headless.XUnit;
using FD2Configuration.Core;
using Xunit;

namespace FD2Configuration.Tests;

/// <summary>
/// One test a job, pressing the window's own buttons and combos.
/// </summary>
public class WindowTests
{
    [AvaloniaFact]
    public void Language_relabels_buttons_rows_and_status()
    {
        var window = EditorWindow.Open();

        // Index 1 of the language combo selects Spanish. The button, the status and the row labels
        // are expected to change at once, with no further action.
        window.Find<ComboBox>("LanguageCombo").SelectedIndex = 1;

        Assert.Equal("Guardar", window.Find<Button>("SaveButton").Content);
        Assert.Equal("Listo.", window.Status());
        // Field lookup goes by the visible label, so the Comm Type combo must now be found under
        // its Spanish label.
        Assert.NotEmpty(window.Find<StackPanel>("PosRowsPanel").Fields<ComboBox>("Tipo de comunicación"));
    }

    [AvaloniaFact]
    public void Pos_rows_are_added_removed_and_follow_comm_type_and_protocol()
    {
        var window = EditorWindow.Open();
        var rows = window.Find<StackPanel>("PosRowsPanel");

        // The window opens with one POS row, so adding makes two and removing returns to one.
        window.Click("AddPosButton");
        Assert.Equal(2, rows.Children.Count);
        window.Click("RemovePosButton");
        Assert.Single(rows.Children);

        // Switching the row to Serial fills Port with COM1.
        rows.Choose("Comm Type", "Serial");
        Assert.Equal("COM1", rows.Selected("Port"));
        // A Volume DP typed by hand is replaced by the protocol default of 3 once the protocol
        // changes. This means protocol defaults override earlier edits.
        rows.Enter("Volume DP", "5");
        rows.Choose("Protocol", "FuelDirectSocketSerial");
        Assert.Equal(["3"], rows.Texts("Volume DP"));
    }

    [AvaloniaFact]
    public void Dispenser_channels_are_added_removed_renumbered_and_show_their_protocol_fields()
    {
        var window = EditorWindow.Open();

        window.Click("AddDispenserChannelButton");
        window.Click("AddDispenserChannelButton");
        // Channels are numbered from 1. After the selected first tab is removed, the remaining
        // channel is renumbered to Channel 1.
        Assert.Equal(["Channel 1", "Channel 2"], window.TabHeaders("DispenserTabs"));
        // Remove acts on the selected tab, so the first tab is selected explicitly.
        window.Find<TabControl>("DispenserTabs").SelectedIndex = 0;
        window.Click("RemoveDispenserChannelButton");
        Assert.Equal(["Channel 1"], window.TabHeaders("DispenserTabs"));

        // The protocol combo lists display labels, and the hidden Tokiko alias does not appear
        // among them.
        var labels = window.Tab("DispenserTabs", 0).Field<ComboBox>("Protocol").Items.OfType<OptionItem>().Select(o => o.Label).ToList();
        Assert.Contains("Bennett CL", labels);
        Assert.DoesNotContain("Tokiko", labels);
        // Choosing Gilbarco applies its defaults: Modular channel speed and SFC checked.
        window.Tab("DispenserTabs", 0).Choose("Protocol", "Gilbarco");
        var channel = window.Tab("DispenserTabs", 0);
        Assert.Equal("Modular", channel.Selected("Channel Speed"));
        Assert.True(channel.Check("SFC (Special Function Commands)").IsChecked);
    }

    [AvaloniaFact]
    public void Fueling_positions_replace_the_selected_channels_and_inherit_its_decimals()
    {
        var window = EditorWindow.Open();
        // With no dispenser channel selected, the button only sets a status message.
        window.Click("AddFuelingPositionsButton");
        Assert.Equal("Select a dispenser channel first.", window.Status());

        window.Click("AddDispenserChannelButton");
        window.Tab("DispenserTabs", 0).Enter("Volume DP", "2");
        // Three positions are added to a channel whose Volume DP is 2. They are numbered 1 through
        // 3, and the channel plus its three positions give four Volume DP fields, all holding 2.
        window.Find<TextBox>("DispenserCountBox").Text = "3";
        window.Click("AddFuelingPositionsButton");

        var channel = window.Tab("DispenserTabs", 0);
        Assert.Equal(["1", "2", "3"], channel.Texts("No"));
        Assert.Equal(["2", "2", "2", "2"], channel.Texts("Volume DP"));
    }

    [AvaloniaFact]
    public void Reader_channels_get_readers_and_the_fallback_check_shows_its_fields()
    {
        var window = EditorWindow.Open();
        window.Click("AddReadersButton");
        Assert.Equal("Select a reader channel first.", window.Status());

        window.Click("AddReaderChannelButton");
        Assert.Equal(["Reader Channel 1"], window.TabHeaders("ReaderTabs"));
        // The fallback fields are absent until the check is set. Then the key ID defaults to 4 and
        // the cancel text to "Cancel".
        Assert.Empty(window.Tab("ReaderTabs", 0).Fields<TextBox>("Fallback key ID"));
        window.Tab("ReaderTabs", 0).Check("Manual fallback key").IsChecked = true;
        Assert.Equal(["4"], window.Tab("ReaderTabs", 0).Texts("Fallback key ID"));
        Assert.Equal(["Cancel"], window.Tab("ReaderTabs", 0).Texts("Cancel key text"));

        window.Find<TextBox>("ReaderCountBox").Text = "2";
        // Two readers are numbered 1 and 2, and QUICKCHIP defaults to YES.
        window.Click("AddReadersButton");
        var channel = window.Tab("ReaderTabs", 0);
        Assert.Equal(["1", "2"], channel.Texts("No"));
        Assert.Equal("YES", channel.Selected("QUICKCHIP"));
    }

    [AvaloniaFact]
    public void Atg_comm_type_and_tanks()
    {
        var window = EditorWindow.Open();
        window.Click("AddTanksButton");
        Assert.Equal("Add an ATG first.", window.Status());

        window.Click("AddAtgButton");
        var atgs = window.Find<StackPanel>("AtgRowsPanel");
        // A new ATG row starts with Port 10004. Switching it to Serial fills 9600 baud, 8 data
        // bits and no parity.
        Assert.Equal(["10004"], atgs.Texts("Port"));
        atgs.Choose("Comm Type", "Serial");
        Assert.Equal(["9600"], atgs.Texts("Baud"));
        Assert.Equal("None", atgs.Selected("Parity"));
        Assert.Equal(["8"], atgs.Texts("Data Bits"));

        window.Find<TextBox>("TankCountBox").Text = "3";
        // Three tanks added to the ATG get Tank IDs 1 through 3.
        window.Click("AddTanksButton");
        Assert.Equal(["1", "2", "3"], atgs.Texts("Tank ID"));
    }

    [AvaloniaFact]
    public void Price_sign_protocol_forces_its_serial_settings()
    {
        var window = EditorWindow.Open();
        window.Click("AddPriceSignButton");
        var signs = window.Find<StackPanel>("PriceSignRowsPanel");
        // Before a protocol is chosen, the comm type combo offers two choices.
        Assert.Equal(2, signs.Field<ComboBox>("Comm Type").Items.Count);

        // PWM narrows comm type to Serial alone and forces 1200 baud, 7 data bits and even parity.
        // It also adds a note beginning "PWM in-house revision 3".
        signs.Choose("Protocol", "PWM");

        Assert.Equal(["Serial"], signs.Field<ComboBox>("Comm Type").Items.OfType<OptionItem>().Select(o => o.Value));
        Assert.Equal(["1200"], signs.Texts("Baud"));
        Assert.Equal(["7"], signs.Texts("Data Bits"));
        Assert.Equal("Even", signs.Selected("Parity"));
        Assert.Contains(signs.GetLogicalDescendants().OfType<TextBlock>(), t => t.Text!.StartsWith("PWM in-house revision 3"));
    }
}
