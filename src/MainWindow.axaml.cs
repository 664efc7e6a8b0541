/*
 * Builds the configuration editor window around an in-memory ConfigDocument. The constructor wires
 * every button and the language picker to handlers, seeds one POS row, renders all tabs, fills the
 * network interface list and applies captions. Each render method clears its panel and rebuilds it
 * from the document's row collections, with field editors reading and writing each row's Values
 * dictionary by key. Changing the language re-renders the panels and captions and re-translates
 * the status message, which is stored untranslated in lastStatus.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using FD2Configuration.Core;
using FDUtils.Lantronix;
using FD2Configuration.Persistence;
using FD2Configuration.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace FD2Configuration;

public partial class MainWindow : Window
{
    private readonly XmlConfigStore xmlStore = new();
    private readonly ConfigDocument document = new();
    private readonly LantronixXNetDiscoveryClient lantronixDiscovery = new();
    private readonly LantronixXNetClient lantronixClient = new();
    /// <summary>
    /// Assigned in the constructor rather than inline because it wraps lantronixClient, and a field
    /// initializer cannot refer to another instance field.
    /// </summary>
    private readonly LantronixXNetService lantronixService;
    private readonly List<LantronixXNetDeviceInfo> lantronixDevices = new();
    private LantronixXNetDeviceInfo? selectedLantronixDevice;
    /// <summary>
    /// Language code passed to UiText.Translate; "en" matches the combo item selected at index 0 in
    /// the constructor.
    /// </summary>
    private string currentLanguage = "en";
    private string lastStatus = "Ready.";

    public MainWindow()
    {
        // Must run first so the named controls used below exist before values and handlers are
        // attached to them.
        InitializeComponent();
        lantronixService = new LantronixXNetService(lantronixClient);
        VersionText.Text = AppVersion.Current;

        LanguageCombo.Items.Add(new OptionItem("English", "en"));
        LanguageCombo.Items.Add(new OptionItem("Español", "es"));
        LanguageCombo.Items.Add(new OptionItem("Français", "fr"));
        // The index is set before the handler is subscribed on the next line, so this initial
        // selection does not run LanguageCombo_SelectionChanged.
        LanguageCombo.SelectedIndex = 0;
        LanguageCombo.SelectionChanged += LanguageCombo_SelectionChanged;

        SaveButton.Click += SaveButton_Click;
        LoadButton.Click += LoadButton_Click;
        HelpButton.Click += HelpButton_Click;

        AddPosButton.Click += AddPosButton_Click;
        RemovePosButton.Click += RemovePosButton_Click;
        AddDispenserChannelButton.Click += AddDispenserChannelButton_Click;
        RemoveDispenserChannelButton.Click += RemoveDispenserChannelButton_Click;
        AddFuelingPositionsButton.Click += AddFuelingPositionsButton_Click;
        // Each minus and plus button pair steps its count box by one through AdjustCount.
        DecreaseDispenserCountButton.Click += (_, _) => AdjustCount(DispenserCountBox, -1);
        IncreaseDispenserCountButton.Click += (_, _) => AdjustCount(DispenserCountBox, 1);
        AddReaderChannelButton.Click += AddReaderChannelButton_Click;
        RemoveReaderChannelButton.Click += RemoveReaderChannelButton_Click;
        AddReadersButton.Click += AddReadersButton_Click;
        DecreaseReaderCountButton.Click += (_, _) => AdjustCount(ReaderCountBox, -1);
        IncreaseReaderCountButton.Click += (_, _) => AdjustCount(ReaderCountBox, 1);
        AddAtgButton.Click += AddAtgButton_Click;
        RemoveAtgButton.Click += RemoveAtgButton_Click;
        AddTanksButton.Click += AddTanksButton_Click;
        DecreaseTankCountButton.Click += (_, _) => AdjustCount(TankCountBox, -1);
        IncreaseTankCountButton.Click += (_, _) => AdjustCount(TankCountBox, 1);
        AddPriceSignButton.Click += AddPriceSignButton_Click;
        RemovePriceSignButton.Click += RemovePriceSignButton_Click;
        LantronixDiscoverButton.Click += LantronixDiscoverButton_Click;
        LantronixAssignButton.Click += LantronixAssignButton_Click;

        // Seeds a single POS row before rendering so the POS tab starts with one editable card.
        document.PosRows.Add(XmlConfigStore.CreatePosRow());
        RenderAll();
        MainTabs.SelectedIndex = 0;
        PopulateLantronixNicCombo();
        SetStatus("Ready.");
        ApplyStaticText();
    }

    private void LanguageCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Returns without changes when the selection is not an OptionItem, for example when it is
        // null.
        if (LanguageCombo.SelectedItem is not OptionItem item)
        {
            return;
        }

        currentLanguage = item.Value;
        // Panels are rebuilt first, then the fixed captions, then the stored status text is
        // translated into the new language.
        RenderAll();
        ApplyStaticText();
        StatusText.Text = T(lastStatus);
    }

    private string T(string text)
    {
        return UiText.Translate(text, currentLanguage);
    }

    private void ApplyStaticText()
    {
        Title = $"{T("FD2 Configuration")} - {AppVersion.Current}";
        LanguageLabel.Text = T("Language:");
        SaveButton.Content = T("Save");
        LoadButton.Content = T("Load");
        HelpButton.Content = T("Help");

        // The POS, ATG and Lantronix headers are set as literals and are not passed through T.
        PosTab.Header = "POS";
        DispensersTab.Header = T("Dispensers");
        ReadersTab.Header = T("Readers");
        AtgTab.Header = "ATG";
        PriceSignsTab.Header = T("Price Signs");
        CarwashTab.Header = T("Carwash");
        LantronixTab.Header = "Lantronix";

        AddPosButton.Content = T("Add POS Row");
        RemovePosButton.Content = T("Remove Last POS Row");
        AddDispenserChannelButton.Content = T("Add Channel");
        RemoveDispenserChannelButton.Content = T("Remove Channel");
        PositionsLabel.Text = T("Positions:");
        AddFuelingPositionsButton.Content = T("Add Positions");
        AddReaderChannelButton.Content = T("Add Reader Channel");
        RemoveReaderChannelButton.Content = T("Remove Reader Channel");
        ReadersLabel.Text = T("Readers:");
        AddReadersButton.Content = T("Add Readers");
        AddAtgButton.Content = T("Add ATG");
        RemoveAtgButton.Content = T("Remove Last ATG");
        TanksLabel.Text = T("Tanks:");
        AddTanksButton.Content = T("Set Tanks");
        AddPriceSignButton.Content = T("Add Price Sign");
        RemovePriceSignButton.Content = T("Remove Last Price Sign");
        CarwashText.Text = T("Carwash is under development.");
        NetworkInterfaceLabel.Text = T("Network Interface:");
        LantronixDiscoverButton.Content = T("Discover");
        NewIpLabel.Text = T("New IP:");
        MaskLabel.Text = T("Mask:");
        GatewayLabel.Text = T("Gateway:");
        LantronixAssignButton.Content = T("Assign IP");
    }

    private void RenderAll()
    {
        RenderPosRows();
        RenderDispenserChannels();
        RenderReaderChannels();
        RenderAtgs();
        RenderPriceSigns();
    }

    private void RenderPosRows()
    {
        // The whole panel is rebuilt on every call, so each card's handlers close over the current
        // row object rather than over an index.
        PosRowsPanel.Children.Clear();
        for (var i = 0; i < document.PosRows.Count; i++)
        {
            var row = document.PosRows[i];
            var card = CreateCard();
            var panel = new StackPanel { Spacing = 0 };
            card.Child = panel;
            // Headers are numbered from one, so the row at index 0 is shown as "POS Row 1".
            panel.Children.Add(RowHeader($"POS Row {i + 1}"));
            var fields = CreateFieldsPanel();
            panel.Children.Add(fields);

            // After the comm type defaults are applied, the panel is rebuilt, because the Port
            // editor below depends on whether the row is serial.
            AddCombo(fields, "Comm Type", row.Values, "CommType", new[] { "Ethernet", "Serial" }, value =>
            {
                ApplyPosCommDefaults(row.Values, value);
                RenderPosRows();
            });

            // Serial rows choose Port from a list of COM port options; any other comm type gets a
            // free-text Port field.
            if (IsSerial(row.Values))
            {
                AddCombo(fields, "Port", row.Values, "Port", ComPortOptions(), null);
            }
            else
            {
                AddText(fields, "Port", row.Values, "Port");
            }

            // The chosen key is stored before the lookup, so an unknown protocol still keeps the
            // selection but gets no defaults, and the existing values stay as they were.
            AddCombo(fields, "Protocol", row.Values, "Protocol", ProtocolRegistry.PosKeys, value =>
            {
                row.Values["Protocol"] = value;
                if (ProtocolRegistry.TryGetPos(value, out var protocol))
                {
                    protocol.ApplyDefaults(row.Values);
                }
                // The panel is rebuilt so that values set by the protocol defaults appear in the
                // fields.
                RenderPosRows();
            });
            AddText(fields, "Volume DP", row.Values, "VolumeDP");
            AddText(fields, "Dollar DP", row.Values, "DollarDP");
            AddText(fields, "PPU DP", row.Values, "PPUDP");
            // The card is added only after all of its fields have been built.
            PosRowsPanel.Children.Add(card);
        }
    }
}
