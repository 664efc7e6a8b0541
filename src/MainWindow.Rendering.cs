/*
 * Rebuilds the editor controls for dispenser channels, reader channels, ATGs and price signs from
 * the in-memory document. Each render method clears its container and recreates every card. The
 * field editors write straight back into each row's string dictionary. Changing a protocol or comm
 * type updates that dictionary and then calls the same render method again, so the visible fields
 * match the new settings. Protocol-specific fields come from ProtocolRegistry definitions sorted
 * by Order, and AddField seeds any missing key with its default before building the editor.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using FD2Configuration.Core;
using FD2Configuration.Models;

namespace FD2Configuration;

public partial class MainWindow : Window
{
    /// <summary>
    /// Builds one tab per dispenser channel, each holding a settings card and a fueling-positions
    /// card. It is re-entered from its own combo callbacks whenever a change alters which fields
    /// should appear.
    /// </summary>
    private void RenderDispenserChannels()
    {
      // The index is read before Clear because clearing the items discards the current selection.
      // It is restored, clamped, after the rebuild.
      int selectedIndex = DispenserTabs.SelectedIndex;
      DispenserTabs.Items.Clear();
      foreach (var channel in document.DispenserChannels)
      {
        // Normalizes the channel's values for its current comm type, or Ethernet when the key is
        // missing. This runs before any editor below reads those values.
        ApplyDispenserCommDefaults(channel.Values, Get(channel.Values, "CommType", "Ethernet"));
        var tabItem = new TabItem();
        tabItem.Header = T("Channel " + channel.ChannelId);
        var scrollViewer = new ScrollViewer();
        var tabPanel = new StackPanel();
        tabPanel.Spacing = 10.0;
        tabPanel.Margin = new Thickness(0.0, 8.0, 0.0, 0.0);
        scrollViewer.Content = tabPanel;
        tabItem.Content = scrollViewer;
        var settingsCard = CreateCard();
        var settingsPanel = new StackPanel();
        settingsPanel.Spacing = 0.0;
        settingsCard.Child = settingsPanel;
        settingsPanel.Children.Add(RowHeader("Channel Settings"));
        var fieldsPanel = CreateFieldsPanel();
        settingsPanel.Children.Add(fieldsPanel);
        // The callback re-renders all dispenser tabs so that the Port combo and the IP Address box
        // swap places, as chosen by IsSerial below.
        AddCombo(fieldsPanel, "Comm Type", channel.Values, "CommType", new[]
        {
          "Ethernet",
          "Serial"
        }, value =>
        {
          ApplyDispenserCommDefaults(channel.Values, value);
          RenderDispenserChannels();
        });
        // The protocol-change steps run in a fixed order: store the protocol, drop the old
        // protocol's fields, set the protocol's default IP, apply the protocol's channel defaults,
        // then reapply comm defaults. Comm defaults go last so they are applied on top of the
        // protocol's.
        AddOptionCombo(fieldsPanel, "Protocol", channel.Values, "Protocol", DispenserProtocolOptions(), value =>
        {
          channel.Values["Protocol"] = value;
          ClearDispenserProtocolFields(channel.Values);
          channel.Values["IPAddress"] = Defaults.IpForDispenserProtocol(value);
          if (ProtocolRegistry.TryGetDispenser(value, out var protocol))
            protocol.ApplyChannelDefaults(channel.Values);
          ApplyDispenserCommDefaults(channel.Values, Get(channel.Values, "CommType", "Ethernet"));
          // Positions are dropped because their editable fields come from the channel protocol's
          // PositionFields.
          channel.Positions.Clear();
          RenderDispenserChannels();
        });
        // A missing Protocol is treated as "Generic". A name not found in the registry adds no
        // protocol fields.
        string protocolName = Get(channel.Values, "Protocol", "Generic");
        if (IsSerial(channel.Values))
        {
          // The combo is bound to "Port", and the callback also copies the chosen port into
          // "IPAddress". A serial channel therefore carries the port name under both keys.
          AddCombo(fieldsPanel, "Port", channel.Values, "Port", ComPortOptions(), value => channel.Values["IPAddress"] = value);
        }
        else
        {
          AddText(fieldsPanel, "IP Address", channel.Values, "IPAddress");
        }
        AddText(fieldsPanel, "Volume DP", channel.Values, "VolumeDP");
        AddText(fieldsPanel, "Dollar DP", channel.Values, "DollarDP");
        AddText(fieldsPanel, "PPU DP", channel.Values, "PPUDP");
        AddText(fieldsPanel, "Drive-Away Stop (sec, 0=off)", channel.Values, "DriveAwayForceStopSeconds");
        AddCheck(fieldsPanel, "Re-arm on No Flow", channel.Values, "REARMNOFLOW", null);
        if (ProtocolRegistry.TryGetDispenser(protocolName, out var channelProtocol))
        {
          // Protocol fields appear in ascending Order. AddField stores each field's default only
          // when the channel lacks that key.
          foreach (var fieldDefinition in channelProtocol.ChannelFields().OrderBy(f => f.Order))
            AddField(fieldsPanel, fieldDefinition, channel.Values);
        }
        tabPanel.Children.Add(settingsCard);
        var positionsCard = CreateCard();
        var positionsPanel = new StackPanel();
        positionsPanel.Spacing = 0.0;
        positionsCard.Child = positionsPanel;
        positionsPanel.Children.Add(RowHeader("Fueling Positions"));
        // A channel with no positions gets a message instead of an empty card.
        if (channel.Positions.Count == 0)
          positionsPanel.Children.Add(SecondaryText("No fueling positions have been added for this channel."));
        else
        {
          foreach (var position in channel.Positions)
            positionsPanel.Children.Add(BuildDispenserPositionCard(channel, position));
        }
        tabPanel.Children.Add(positionsCard);
        DispenserTabs.Items.Add(tabItem);
      }
      if (DispenserTabs.Items.Count > 0)
      {
        // Example: if tab 3 was selected and only 2 channels remain, the clamp gives index 1. A
        // previous value of -1 (no selection) becomes 0.
        DispenserTabs.SelectedIndex = Math.Clamp(selectedIndex, 0, DispenserTabs.Items.Count - 1);
      }
      else
      {
        // With no channels, a single placeholder tab is added, so the tab control always has one
        // item to select.
        var tabItem = new TabItem();
        tabItem.Header = T("Dispenser Channels");
        var border = new Border();
        border.Background = Brush.Parse("#111827");
        border.BorderBrush = Brush.Parse("#273449");
        border.BorderThickness = new Thickness(1.0);
        border.Padding = new Thickness(10.0);
        border.Margin = new Thickness(0.0, 8.0, 0.0, 0.0);
        border.Child = SecondaryText("No dispenser channels have been added.");
        tabItem.Content = border;
        DispenserTabs.Items.Add(tabItem);
        DispenserTabs.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Builds the card for one fueling position. Its protocol fields are looked up from the owning
    /// channel's Protocol, because positions do not store one of their own. DispNo is shown
    /// read-only.
    /// </summary>
    private Control BuildDispenserPositionCard(DispenserChannelConfig channel, ConfigRow position)
    {
      var card = CreateNestedCard();
      var stackPanel = new StackPanel();
      stackPanel.Spacing = 0.0;
      card.Child = stackPanel;
      stackPanel.Children.Add(RowHeader("Position " + Get(position.Values, "DispNo", "?")));
      var fieldsPanel = CreateFieldsPanel();
      stackPanel.Children.Add(fieldsPanel);
      AddReadOnlyText(fieldsPanel, "No", position.Values, "DispNo");
      AddText(fieldsPanel, "Volume DP", position.Values, "VolumeDP");
      AddText(fieldsPanel, "Dollar DP", position.Values, "DollarDP");
      AddText(fieldsPanel, "PPU DP", position.Values, "PPUDP");
      if (ProtocolRegistry.TryGetDispenser(Get(channel.Values, "Protocol", "Generic"), out var protocol))
      {
        foreach (var fieldDefinition in protocol.PositionFields().OrderBy(f => f.Order))
          AddField(fieldsPanel, fieldDefinition, position.Values);
      }
      return card;
    }

    /// <summary>
    /// Follows the same tab layout and index-restoring steps as the dispenser render. Here no comm
    /// defaults are applied, and the Comm Type combo has no callback, so changing it does not
    /// re-render.
    /// </summary>
    private void RenderReaderChannels()
    {
      int selectedIndex = ReaderTabs.SelectedIndex;
      ReaderTabs.Items.Clear();
      foreach (var channel in document.ReaderChannels)
      {
        var tabItem = new TabItem();
        tabItem.Header = T("Reader Channel " + channel.ChannelId);
        var scrollViewer = new ScrollViewer();
        var tabPanel = new StackPanel();
        tabPanel.Spacing = 10.0;
        tabPanel.Margin = new Thickness(0.0, 8.0, 0.0, 0.0);
        scrollViewer.Content = tabPanel;
        tabItem.Content = scrollViewer;
        var settingsCard = CreateCard();
        var settingsPanel = new StackPanel();
        settingsPanel.Spacing = 0.0;
        settingsCard.Child = settingsPanel;
        settingsPanel.Children.Add(RowHeader("Channel Settings"));
        var fieldsPanel = CreateFieldsPanel();
        settingsPanel.Children.Add(fieldsPanel);
        AddCombo(fieldsPanel, "Comm Type", channel.Values, "CommType", new[]
        {
          "Ethernet",
          "Serial"
        }, null);
        // A protocol change applies that reader protocol's channel defaults and empties the reader
        // list. Reader fields come from the channel protocol's ReaderFields.
        AddCombo(fieldsPanel, "Protocol", channel.Values, "Protocol", ProtocolRegistry.ReaderKeys, value =>
        {
          channel.Values["Protocol"] = value;
          if (ProtocolRegistry.TryGetReader(value, out var protocol))
            protocol.ApplyChannelDefaults(channel.Values);
          channel.Readers.Clear();
          RenderReaderChannels();
        });
        AddText(fieldsPanel, "Port", channel.Values, "Port");
        // A missing Protocol falls back to "CONEXXUS".
        if (ProtocolRegistry.TryGetReader(Get(channel.Values, "Protocol", "CONEXXUS"), out var channelProtocol))
        {
          foreach (var fieldDefinition in channelProtocol.ChannelFields().OrderBy(f => f.Order))
          {
            // The soft-key flag gets a checkbox whose callback re-renders the tab. Toggling it
            // hides or shows the manual-fallback detail fields. The flag does not go through
            // AddField, so no default is seeded for it.
            if (fieldDefinition.Name == "ManualFallbackMagSoftKeyEnabled")
              AddCheck(fieldsPanel, fieldDefinition.Label, channel.Values, fieldDefinition.Name, RenderReaderChannels);
            else if (!IsManualFallbackDetailField(fieldDefinition.Name) || IsTruthy(Get(channel.Values, "ManualFallbackMagSoftKeyEnabled", "0")))
              AddField(fieldsPanel, fieldDefinition, channel.Values);
          }
        }
        tabPanel.Children.Add(settingsCard);
        var readersCard = CreateCard();
        var readersPanel = new StackPanel();
        readersPanel.Spacing = 0.0;
        readersCard.Child = readersPanel;
        readersPanel.Children.Add(RowHeader("Readers"));
        if (channel.Readers.Count == 0)
          readersPanel.Children.Add(SecondaryText("No readers have been added for this channel."));
        else
        {
          foreach (var reader in channel.Readers)
            readersPanel.Children.Add(BuildReaderCard(channel, reader));
        }
        tabPanel.Children.Add(readersCard);
        ReaderTabs.Items.Add(tabItem);
      }
      if (ReaderTabs.Items.Count > 0)
      {
        ReaderTabs.SelectedIndex = Math.Clamp(selectedIndex, 0, ReaderTabs.Items.Count - 1);
      }
      else
      {
        var tabItem = new TabItem();
        tabItem.Header = T("Reader Channels");
        var border = new Border();
        border.Background = Brush.Parse("#111827");
        border.BorderBrush = Brush.Parse("#273449");
        border.BorderThickness = new Thickness(1.0);
        border.Padding = new Thickness(10.0);
        border.Margin = new Thickness(0.0, 8.0, 0.0, 0.0);
        border.Child = SecondaryText("No reader channels have been added.");
        tabItem.Content = border;
        ReaderTabs.Items.Add(tabItem);
        ReaderTabs.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Builds one reader's card. Unlike DispNo on position cards, ReaderNo is an editable text box
    /// here. Extra fields come from the channel protocol's ReaderFields.
    /// </summary>
    private Control BuildReaderCard(ReaderChannelConfig channel, ConfigRow reader)
    {
      var card = CreateNestedCard();
      var stackPanel = new StackPanel();
      stackPanel.Spacing = 0.0;
      card.Child = stackPanel;
      stackPanel.Children.Add(RowHeader("Reader " + Get(reader.Values, "ReaderNo", "?")));
      var fieldsPanel = CreateFieldsPanel();
      stackPanel.Children.Add(fieldsPanel);
      AddText(fieldsPanel, "No", reader.Values, "ReaderNo");
      if (ProtocolRegistry.TryGetReader(Get(channel.Values, "Protocol", "CONEXXUS"), out var protocol))
      {
        foreach (var fieldDefinition in protocol.ReaderFields().OrderBy(f => f.Order))
          AddField(fieldsPanel, fieldDefinition, reader.Values);
      }
      return card;
    }

    /// <summary>
    /// Picks an editor from the field's Kind. Check becomes a checkbox. Combo becomes an option
    /// combo when Pairs is set, even if Options is also set; otherwise it uses Options, or an empty
    /// list when Options is null. Any other kind becomes a text box.
    /// </summary>
    private void AddField(
      WrapPanel panel,
      FieldDefinition field,
      IDictionary<string, string> values)
    {
      // Only an absent key is seeded, so values already loaded or typed are never overwritten by
      // the default.
      if (!values.ContainsKey(field.Name))
        values[field.Name] = field.DefaultValue;
      if (field.Kind == FieldKind.Check)
        AddCheck(panel, field.Label, values, field.Name, null);
      else if (field.Kind == FieldKind.Combo)
      {
        if (field.Pairs != null)
          AddOptionCombo(panel, field.Label, values, field.Name, field.Pairs, null);
        else
          AddCombo(panel, field.Label, values, field.Name, field.Options ?? Array.Empty<string>(), null);
      }
      else
        AddText(panel, field.Label, values, field.Name);
    }

    /// <summary>
    /// Adds a labelled text box bound to one dictionary key. A missing key shows as empty and is
    /// written only once the user edits the text.
    /// </summary>
    private void AddText(
      WrapPanel panel,
      string label,
      IDictionary<string, string> values,
      string key)
    {
      var border = FieldBox(label, out StackPanel fieldStack, 206.0);
      var textBox = new TextBox();
      textBox.Text = Get(values, key, string.Empty);
      textBox.Width = 178.0;
      // Every keystroke stores the current text, so the dictionary is always up to date without a
      // separate save step. Null text is stored as an empty string.
      textBox.TextChanged += (_, _) => values[key] = textBox.Text ?? string.Empty;
      fieldStack.Children.Add(textBox);
      panel.Children.Add(border);
    }

    /// <summary>
    /// Lists ATGs as cards in a plain panel, with no selection to keep. Headers number each entry
    /// by its position in the list rather than by its ID: the third entry reads "ATG 3".
    /// </summary>
    private void RenderAtgs()
    {
      AtgRowsPanel.Children.Clear();
      if (document.Atgs.Count == 0)
      {
        AtgRowsPanel.Children.Add(SecondaryText("No ATG channels have been added."));
      }
      else
      {
        for (int index = 0; index < document.Atgs.Count; ++index)
        {
          var atg = document.Atgs[index];
          // Normalizes each ATG for its current comm type, or Ethernet when missing, before its
          // editors are built.
          ApplyAtgCommDefaults(atg.Values, Get(atg.Values, "CommType", "Ethernet"));
          var card = CreateCard();
          var panel = new StackPanel();
          panel.Spacing = 0.0;
          card.Child = panel;
          panel.Children.Add(RowHeader("ATG " + (index + 1).ToString()));
          var fieldsPanel = CreateFieldsPanel();
          panel.Children.Add(fieldsPanel);
          AddText(fieldsPanel, "ID", atg.Values, "ID");
          // A protocol change applies that ATG protocol's defaults and re-renders. Unlike the
          // dispenser and reader channels, tanks are kept.
          AddCombo(fieldsPanel, "Protocol", atg.Values, "Protocol", ProtocolRegistry.AtgKeys, value =>
          {
            atg.Values["Protocol"] = value;
            if (ProtocolRegistry.TryGetAtg(value, out var protocol))
              protocol.ApplyDefaults(atg.Values);
            RenderAtgs();
          });
          AddCombo(fieldsPanel, "Comm Type", atg.Values, "CommType", new[]
          {
            "Ethernet",
            "Serial"
          }, value =>
          {
            ApplyAtgCommDefaults(atg.Values, value);
            RenderAtgs();
          });
          // Serial shows the port and line settings, and Ethernet shows IP and Port. Both layouts
          // bind the same "Port" key, so it holds a port name or a network port depending on the
          // comm type.
          if (IsSerial(atg.Values))
          {
            AddCombo(fieldsPanel, "Port", atg.Values, "Port", ComPortOptions(), null);
            AddText(fieldsPanel, "Baud", atg.Values, "Baud");
            AddCombo(fieldsPanel, "Parity", atg.Values, "Parity", new[]
            {
              "None",
              "Odd",
              "Even"
            }, null);
            AddText(fieldsPanel, "Data Bits", atg.Values, "DataBits");
            AddText(fieldsPanel, "Stop Bits", atg.Values, "StopBits");
          }
          else
          {
            AddText(fieldsPanel, "IP Address", atg.Values, "IPAddress");
            AddText(fieldsPanel, "Port", atg.Values, "Port");
          }
          var tanksPanel = new StackPanel();
          tanksPanel.Spacing = 0.0;
          tanksPanel.Children.Add(RowHeader("Tanks"));
          if (atg.Tanks.Count == 0)
            tanksPanel.Children.Add(SecondaryText("No tanks have been added for this ATG."));
          else
          {
            // Tanks appear only as read-only IDs in one shared fields panel.
            var tankFields = CreateFieldsPanel();
            foreach (var tank in atg.Tanks)
              AddReadOnlyText(tankFields, "Tank ID", tank.Values, "ID");
            tanksPanel.Children.Add(tankFields);
          }
          panel.Children.Add(tanksPanel);
          AtgRowsPanel.Children.Add(card);
        }
      }
    }

    /// <summary>
    /// Lists price sign channels as cards, re-rendering itself whenever the protocol or comm type
    /// changes.
    /// </summary>
    private void RenderPriceSigns()
    {
      PriceSignRowsPanel.Children.Clear();
      if (document.PriceSigns.Count == 0)
      {
        PriceSignRowsPanel.Children.Add(SecondaryText("No price sign channels have been added."));
      }
      else
      {
        foreach (var priceSign in document.PriceSigns)
        {
          // The protocol is read once per card, defaulting to "GENERIC". The same value drives the
          // defaults, the comm-type choices and the help text below.
          string protocol = Get(priceSign.Values, "Protocol", "GENERIC");
          ApplyPriceSignProtocolDefaults(priceSign.Values, protocol);
          var card = CreateCard();
          var panel = new StackPanel();
          panel.Spacing = 0.0;
          card.Child = panel;
          panel.Children.Add(RowHeader("Price Sign Channel " + priceSign.ChannelId.ToString()));
          var fieldsPanel = CreateFieldsPanel();
          panel.Children.Add(fieldsPanel);
          AddReadOnlyText(fieldsPanel, "Channel ID", priceSign.Values, "ChannelID");
          AddOptionCombo(fieldsPanel, "Protocol", priceSign.Values, "Protocol", PriceSignProtocolOptions(), value =>
          {
            priceSign.Values["Protocol"] = value;
            ApplyPriceSignProtocolDefaults(priceSign.Values, value);
            RenderPriceSigns();
          });
          // The available comm types depend on the protocol read above. A protocol change
          // re-renders, so this list is rebuilt to match.
          AddCombo(fieldsPanel, "Comm Type", priceSign.Values, "CommType", PriceSignCommTypeOptions(protocol), value =>
          {
            ApplyPriceSignCommDefaults(priceSign.Values, value);
            RenderPriceSigns();
          });
          if (IsSerial(priceSign.Values))
          {
            AddCombo(fieldsPanel, "Port", priceSign.Values, "Port", ComPortOptions(), null);
            AddText(fieldsPanel, "Baud", priceSign.Values, "Baud");
            AddCombo(fieldsPanel, "Parity", priceSign.Values, "Parity", new[]
            {
              "None",
              "Odd",
              "Even",
              "N"
            }, null);
            AddText(fieldsPanel, "Data Bits", priceSign.Values, "DataBits");
            AddText(fieldsPanel, "Stop Bits", priceSign.Values, "StopBits");
          }
          else
          {
            AddText(fieldsPanel, "IP Address", priceSign.Values, "IPAddress");
            AddText(fieldsPanel, "Port", priceSign.Values, "Port");
          }
          AddText(fieldsPanel, "PPU DP", priceSign.Values, "PPUDP");
          // Help text for the protocol is shown beneath the fields.
          panel.Children.Add(SecondaryText(PriceSignHelp(protocol)));
          PriceSignRowsPanel.Children.Add(card);
        }
      }
    }

    /// <summary>
    /// Uses the same 206/178 sizing as AddText. There is no change handler, so the shown value is
    /// never written back, and a missing key stays missing.
    /// </summary>
    private void AddReadOnlyText(
      WrapPanel panel,
      string label,
      IDictionary<string, string> values,
      string key)
    {
      var border = FieldBox(label, out StackPanel fieldStack, 206.0);
      var textBox = new TextBox();
      textBox.Text = Get(values, key, string.Empty);
      textBox.Width = 178.0;
      textBox.IsReadOnly = true;
      textBox.Foreground = Brush.Parse("#CBD5E1");
      fieldStack.Children.Add(textBox);
      panel.Children.Add(border);
    }
}
