using System;
using System.Linq;

namespace FD2Configuration;

public partial class MainWindow : Avalonia.Controls.Window
{
    /// <summary>
    /// Rebuilds every dispenser tab from the document on each call. Callbacks that change structure
    /// (comm type, protocol) call back into it, so the visible fields always follow the stored
    /// values. The previously selected tab is kept where possible.
    /// </summary>
    private void RenderDispenserChannels()
    {
      // Read before Clear, because clearing the items resets the tab control's selection.
      int selectedIndex = this.DispenserTabs.SelectedIndex;
      this.DispenserTabs.Items.Clear();
      foreach (Models.DispenserChannelConfig channel in (System.Collections.Generic.List<Models.DispenserChannelConfig>) this.document.DispenserChannels)
      {
        // Comm defaults are applied on every render, before any field is built, so the fields read
        // values that match the current CommType. A missing CommType is treated as Ethernet.
        this.ApplyDispenserCommDefaults((System.Collections.Generic.IDictionary<string, string>) channel.Values, Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "CommType", "Ethernet"));
        Avalonia.Controls.TabItem tabItem = new Avalonia.Controls.TabItem();
        Avalonia.Controls.TabItem tabItem1 = tabItem;
        string str1 = "Channel ";
        int num1 = channel.ChannelId;
        string str2 = num1.ToString();
        tabItem1.Header = (object) this.T(str1 + str2);
        Avalonia.Controls.TabItem tabItem2 = tabItem;
        Avalonia.Controls.ScrollViewer scrollViewer = new Avalonia.Controls.ScrollViewer();
        Avalonia.Controls.StackPanel stackPanel1 = new Avalonia.Controls.StackPanel();
        stackPanel1.Spacing = 10.0;
        stackPanel1.Margin = new Avalonia.Thickness(0.0, 8.0, 0.0, 0.0);
        Avalonia.Controls.StackPanel stackPanel2 = stackPanel1;
        scrollViewer.Content = (object) stackPanel2;
        tabItem2.Content = (object) scrollViewer;
        Avalonia.Controls.Border element1 = this.CreateCard();
        Avalonia.Controls.StackPanel stackPanel3 = new Avalonia.Controls.StackPanel();
        stackPanel3.Spacing = 0.0;
        element1.Child = (Avalonia.Controls.Control) stackPanel3;
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel3.Children).Add(this.RowHeader("Channel Settings"));
        Avalonia.Controls.WrapPanel fieldsPanel1 = this.CreateFieldsPanel();
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel3.Children).Add((Avalonia.Controls.Control) fieldsPanel1);
        this.AddCombo((Avalonia.Controls.WrapPanel) fieldsPanel1, "Comm Type", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "CommType", new string[2]
        {
          "Ethernet",
          "Serial"
        }, (System.Action<string>) (value =>
        {
          // Defaults first, then a full re-render, so the Port combo and the IP Address box swap
          // with the new comm type.
          this.ApplyDispenserCommDefaults((System.Collections.Generic.IDictionary<string, string>) channel.Values, value);
          this.RenderDispenserChannels();
        }));
        this.AddOptionCombo(fieldsPanel1, "Protocol", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", this.DispenserProtocolOptions(), (System.Action<string>) (value =>
        {
          // The order matters here. Store the new protocol, drop the old protocol's keys, and set
          // the protocol's default IP. Then apply the protocol's channel defaults, and last
          // reapply comm defaults so they have the final say for the current comm type.
          channel.Values["Protocol"] = value;
          this.ClearDispenserProtocolFields((System.Collections.Generic.IDictionary<string, string>) channel.Values);
          // This runs in serial mode as well and overwrites whatever IPAddress held.
          channel.Values["IPAddress"] = Core.Defaults.IpForDispenserProtocol(value);
          Core.IDispenserProtocol protocol;
          if (Core.ProtocolRegistry.TryGetDispenser(value, out protocol))
            protocol.ApplyChannelDefaults((System.Collections.Generic.IDictionary<string, string>) channel.Values);
          this.ApplyDispenserCommDefaults((System.Collections.Generic.IDictionary<string, string>) channel.Values, Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "CommType", "Ethernet"));
          // Positions are dropped because their extra fields come from the channel's protocol and
          // would not match the new one.
          channel.Positions.Clear();
          this.RenderDispenserChannels();
        }));
        // Read after the combos are added but before any callback runs, so this is the protocol
        // stored at render time. A missing value falls back to "Generic".
        string protocol1 = Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", "Generic");
        if (this.IsSerial((System.Collections.Generic.IDictionary<string, string>) channel.Values))
        {
          // The callback also writes the selected port into IPAddress, so in serial mode that key
          // holds the port name.
          this.AddCombo(fieldsPanel1, "Port", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "Port", this.ComPortOptions(), (System.Action<string>) (value => channel.Values["IPAddress"] = value));
        }
        else
        {
          this.AddText(fieldsPanel1, "IP Address", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "IPAddress");
        }
        this.AddText(fieldsPanel1, "Volume DP", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "VolumeDP");
        this.AddText(fieldsPanel1, "Dollar DP", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "DollarDP");
        this.AddText(fieldsPanel1, "PPU DP", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "PPUDP");
        // Zero disables the drive-away stop, as the label says. The value is kept as plain text
        // and is not checked here.
        this.AddText(fieldsPanel1, "Drive-Away Stop (sec, 0=off)", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "DriveAwayForceStopSeconds");
        this.AddCheck(fieldsPanel1, "Re-arm on No Flow", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "REARMNOFLOW", null);
        Core.IDispenserProtocol protocol2;
        // An unregistered protocol key shows only the common fields above.
        if (Core.ProtocolRegistry.TryGetDispenser(protocol1, out protocol2))
        {
          // Protocol fields are sorted by Order. OrderBy is stable, so fields with equal Order
          // keep the order the protocol returned them in.
          foreach (Core.FieldDefinition fieldDefinition in (System.Collections.Generic.IEnumerable<Core.FieldDefinition>) ((System.Collections.Generic.IEnumerable<Core.FieldDefinition>) protocol2.ChannelFields()).OrderBy<Core.FieldDefinition, int>((System.Func<Core.FieldDefinition, int>) (f => f.Order)))
            this.AddField(fieldsPanel1, fieldDefinition, (System.Collections.Generic.IDictionary<string, string>) channel.Values);
        }
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel2.Children).Add((Avalonia.Controls.Control) element1);
        Avalonia.Controls.Border element2 = this.CreateCard();
        Avalonia.Controls.StackPanel stackPanel4 = new Avalonia.Controls.StackPanel();
        stackPanel4.Spacing = 0.0;
        element2.Child = (Avalonia.Controls.Control) stackPanel4;
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.RowHeader("Fueling Positions"));
        if (channel.Positions.Count == 0)
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.SecondaryText("No fueling positions have been added for this channel."));
        else
        {
          foreach (Models.ConfigRow position in channel.Positions)
            ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.BuildDispenserPositionCard(channel, position));
        }
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel2.Children).Add((Avalonia.Controls.Control) element2);
        this.DispenserTabs.Items.Add((object) tabItem);
      }
      // Clamp keeps the old selection in range after channels are removed. A selection of -1,
      // which means none, becomes 0.
      if (this.DispenserTabs.Items.Count > 0)
      {
        this.DispenserTabs.SelectedIndex = Math.Clamp(selectedIndex, 0, this.DispenserTabs.Items.Count - 1);
      }
      else
      {
        // With no channels, a single placeholder tab is shown, so the tab control is never empty.
        Avalonia.Controls.TabItem tabItem = new Avalonia.Controls.TabItem();
        tabItem.Header = (object) this.T("Dispenser Channels");
        Avalonia.Controls.TabItem tabItem1 = tabItem;
        Avalonia.Controls.Border border = new Avalonia.Controls.Border();
        border.Background = Avalonia.Media.Brush.Parse("#111827");
        border.BorderBrush = Avalonia.Media.Brush.Parse("#273449");
        border.BorderThickness = new Avalonia.Thickness(1.0);
        border.Padding = new Avalonia.Thickness(10.0);
        border.Margin = new Avalonia.Thickness(0.0, 8.0, 0.0, 0.0);
        border.Child = (Avalonia.Controls.Control) this.SecondaryText("No dispenser channels have been added.");
        tabItem1.Content = (object) border;
        this.DispenserTabs.Items.Add((object) tabItem);
        this.DispenserTabs.SelectedIndex = 0;
      }
    }
    /// <summary>
    /// Builds one position's card. Its protocol-specific fields come from the owning channel's
    /// protocol, not from the position.
    /// </summary>
    private Avalonia.Controls.Control BuildDispenserPositionCard(Models.DispenserChannelConfig channel, Models.ConfigRow position)
    {
      Avalonia.Controls.Border card = this.CreateNestedCard();
      Avalonia.Controls.StackPanel stackPanel = new Avalonia.Controls.StackPanel();
      stackPanel.Spacing = 0.0;
      card.Child = (Avalonia.Controls.Control) stackPanel;
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add(this.RowHeader("Position " + Get((System.Collections.Generic.IDictionary<string, string>) position.Values, "DispNo", "?")));
      Avalonia.Controls.WrapPanel fieldsPanel = this.CreateFieldsPanel();
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add((Avalonia.Controls.Control) fieldsPanel);
      // The position number is shown but cannot be edited here.
      this.AddReadOnlyText(fieldsPanel, "No", (System.Collections.Generic.IDictionary<string, string>) position.Values, "DispNo");
      this.AddText(fieldsPanel, "Volume DP", (System.Collections.Generic.IDictionary<string, string>) position.Values, "VolumeDP");
      this.AddText(fieldsPanel, "Dollar DP", (System.Collections.Generic.IDictionary<string, string>) position.Values, "DollarDP");
      this.AddText(fieldsPanel, "PPU DP", (System.Collections.Generic.IDictionary<string, string>) position.Values, "PPUDP");
      Core.IDispenserProtocol protocol;
      // The fallback "Generic" must stay the same as the one in RenderDispenserChannels, or
      // positions and channel would resolve different protocols.
      if (Core.ProtocolRegistry.TryGetDispenser(Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", "Generic"), out protocol))
      {
        foreach (Core.FieldDefinition fieldDefinition in (System.Collections.Generic.IEnumerable<Core.FieldDefinition>) ((System.Collections.Generic.IEnumerable<Core.FieldDefinition>) protocol.PositionFields()).OrderBy<Core.FieldDefinition, int>((System.Func<Core.FieldDefinition, int>) (f => f.Order)))
          this.AddField(fieldsPanel, fieldDefinition, (System.Collections.Generic.IDictionary<string, string>) position.Values);
      }
      return (Avalonia.Controls.Control) card;
    }
    /// <summary>
    /// Same rebuild-and-restore-selection pattern as the dispenser tabs, for card-reader channels.
    /// </summary>
    private void RenderReaderChannels()
    {
      int selectedIndex = this.ReaderTabs.SelectedIndex;
      this.ReaderTabs.Items.Clear();
      foreach (Models.ReaderChannelConfig readerChannel1 in (System.Collections.Generic.List<Models.ReaderChannelConfig>) this.document.ReaderChannels)
      {
        Models.ReaderChannelConfig channel = readerChannel1;
        Avalonia.Controls.TabItem tabItem = new Avalonia.Controls.TabItem();
        Avalonia.Controls.TabItem tabItem1 = tabItem;
        string str1 = "Reader Channel ";
        int num1 = channel.ChannelId;
        string str2 = num1.ToString();
        tabItem1.Header = (object) this.T(str1 + str2);
        Avalonia.Controls.TabItem tabItem2 = tabItem;
        Avalonia.Controls.ScrollViewer scrollViewer = new Avalonia.Controls.ScrollViewer();
        Avalonia.Controls.StackPanel stackPanel1 = new Avalonia.Controls.StackPanel();
        stackPanel1.Spacing = 10.0;
        stackPanel1.Margin = new Avalonia.Thickness(0.0, 8.0, 0.0, 0.0);
        Avalonia.Controls.StackPanel stackPanel2 = stackPanel1;
        scrollViewer.Content = (object) stackPanel2;
        tabItem2.Content = (object) scrollViewer;
        Avalonia.Controls.Border element1 = this.CreateCard();
        Avalonia.Controls.StackPanel stackPanel3 = new Avalonia.Controls.StackPanel();
        stackPanel3.Spacing = 0.0;
        element1.Child = (Avalonia.Controls.Control) stackPanel3;
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel3.Children).Add(this.RowHeader("Channel Settings"));
        Avalonia.Controls.WrapPanel fieldsPanel = this.CreateFieldsPanel();
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel3.Children).Add((Avalonia.Controls.Control) fieldsPanel);
        // No callback, so changing Comm Type only stores the value. Port below is a text box in
        // either mode.
        this.AddCombo(fieldsPanel, "Comm Type", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "CommType", new string[2]
        {
          "Ethernet",
          "Serial"
        }, (System.Action<string>) null);
        // Applies the new protocol's channel defaults and clears the readers, whose fields depend
        // on the protocol, then re-renders.
        this.AddCombo(fieldsPanel, "Protocol", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", (System.Collections.Generic.IEnumerable<string>) Core.ProtocolRegistry.ReaderKeys, (System.Action<string>) (value =>
        {
          channel.Values["Protocol"] = value;
          Core.IReaderProtocol protocol;
          if (Core.ProtocolRegistry.TryGetReader(value, out protocol))
            protocol.ApplyChannelDefaults((System.Collections.Generic.IDictionary<string, string>) channel.Values);
          channel.Readers.Clear();
          this.RenderReaderChannels();
        }));
        this.AddText(fieldsPanel, "Port", (System.Collections.Generic.IDictionary<string, string>) channel.Values, "Port");
        Core.IReaderProtocol protocol1;
        // A missing protocol falls back to "CONEXXUS". BuildReaderCard uses the same fallback.
        if (Core.ProtocolRegistry.TryGetReader(Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", "CONEXXUS"), out protocol1))
        {
          foreach (Core.FieldDefinition fieldDefinition in (System.Collections.Generic.IEnumerable<Core.FieldDefinition>) ((System.Collections.Generic.IEnumerable<Core.FieldDefinition>) protocol1.ChannelFields()).OrderBy<Core.FieldDefinition, int>((System.Func<Core.FieldDefinition, int>) (f => f.Order)))
          {
            // This flag is drawn as a check box that re-renders on change, so the manual-fallback
            // detail fields appear or disappear at once.
            if (fieldDefinition.Name == "ManualFallbackMagSoftKeyEnabled")
              this.AddCheck(fieldsPanel, fieldDefinition.Label, (System.Collections.Generic.IDictionary<string, string>) channel.Values, fieldDefinition.Name, new System.Action(this.RenderReaderChannels));
            else if (!this.IsManualFallbackDetailField(fieldDefinition.Name) || this.IsTruthy(Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "ManualFallbackMagSoftKeyEnabled", "0")))
              this.AddField(fieldsPanel, fieldDefinition, (System.Collections.Generic.IDictionary<string, string>) channel.Values);
          }
        }
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel2.Children).Add((Avalonia.Controls.Control) element1);
        Avalonia.Controls.Border element2 = this.CreateCard();
        Avalonia.Controls.StackPanel stackPanel4 = new Avalonia.Controls.StackPanel();
        stackPanel4.Spacing = 0.0;
        element2.Child = (Avalonia.Controls.Control) stackPanel4;
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.RowHeader("Readers"));
        if (channel.Readers.Count == 0)
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.SecondaryText("No readers have been added for this channel."));
        else
        {
          foreach (Models.ConfigRow reader in channel.Readers)
            ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel4.Children).Add(this.BuildReaderCard(channel, reader));
        }
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel2.Children).Add((Avalonia.Controls.Control) element2);
        this.ReaderTabs.Items.Add((object) tabItem);
      }
      if (this.ReaderTabs.Items.Count > 0)
      {
        this.ReaderTabs.SelectedIndex = Math.Clamp(selectedIndex, 0, this.ReaderTabs.Items.Count - 1);
      }
      else
      {
        Avalonia.Controls.TabItem tabItem = new Avalonia.Controls.TabItem();
        tabItem.Header = (object) this.T("Reader Channels");
        Avalonia.Controls.TabItem tabItem1 = tabItem;
        Avalonia.Controls.Border border = new Avalonia.Controls.Border();
        border.Background = Avalonia.Media.Brush.Parse("#111827");
        border.BorderBrush = Avalonia.Media.Brush.Parse("#273449");
        border.BorderThickness = new Avalonia.Thickness(1.0);
        border.Padding = new Avalonia.Thickness(10.0);
        border.Margin = new Avalonia.Thickness(0.0, 8.0, 0.0, 0.0);
        border.Child = (Avalonia.Controls.Control) this.SecondaryText("No reader channels have been added.");
        tabItem1.Content = (object) border;
        this.ReaderTabs.Items.Add((object) tabItem);
        this.ReaderTabs.SelectedIndex = 0;
      }
    }
    private Avalonia.Controls.Control BuildReaderCard(Models.ReaderChannelConfig channel, Models.ConfigRow reader)
    {
      Avalonia.Controls.Border card = this.CreateNestedCard();
      Avalonia.Controls.StackPanel stackPanel = new Avalonia.Controls.StackPanel();
      stackPanel.Spacing = 0.0;
      card.Child = (Avalonia.Controls.Control) stackPanel;
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add(this.RowHeader("Reader " + Get((System.Collections.Generic.IDictionary<string, string>) reader.Values, "ReaderNo", "?")));
      Avalonia.Controls.WrapPanel fieldsPanel = this.CreateFieldsPanel();
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add((Avalonia.Controls.Control) fieldsPanel);
      // Unlike a dispenser position number, the reader number is editable.
      this.AddText(fieldsPanel, "No", (System.Collections.Generic.IDictionary<string, string>) reader.Values, "ReaderNo");
      Core.IReaderProtocol protocol;
      if (Core.ProtocolRegistry.TryGetReader(Get((System.Collections.Generic.IDictionary<string, string>) channel.Values, "Protocol", "CONEXXUS"), out protocol))
      {
        foreach (Core.FieldDefinition fieldDefinition in (System.Collections.Generic.IEnumerable<Core.FieldDefinition>) ((System.Collections.Generic.IEnumerable<Core.FieldDefinition>) protocol.ReaderFields()).OrderBy<Core.FieldDefinition, int>((System.Func<Core.FieldDefinition, int>) (f => f.Order)))
          this.AddField(fieldsPanel, fieldDefinition, (System.Collections.Generic.IDictionary<string, string>) reader.Values);
      }
      return (Avalonia.Controls.Control) card;
    }
    /// <summary>
    /// Adds one protocol-defined field, picking the control from the field's Kind. Any kind other
    /// than Check or Combo gets a text box.
    /// </summary>
    private void AddField(
      Avalonia.Controls.WrapPanel panel,
      Core.FieldDefinition field,
      System.Collections.Generic.IDictionary<string, string> values)
    {
      // This seeds the default only when the key is absent, so an existing value is kept, even an
      // empty one. Rendering therefore writes defaults into the document.
      if (!values.ContainsKey(field.Name))
        values[field.Name] = field.DefaultValue;
      if (field.Kind == Core.FieldKind.Check)
        this.AddCheck(panel, field.Label, values, field.Name, null);
      else if (field.Kind == Core.FieldKind.Combo)
      {
        // Label/value Pairs take priority over plain Options. Null Options give an empty combo.
        if (field.Pairs != null)
          this.AddOptionCombo(panel, field.Label, values, field.Name, field.Pairs, null);
        else
          this.AddCombo(panel, field.Label, values, field.Name, field.Options ?? Array.Empty<string>(), null);
      }
      else
        this.AddText(panel, field.Label, values, field.Name);
    }
    /// <summary>
    /// Text box bound to one dictionary key.
    /// </summary>
    private void AddText(
      Avalonia.Controls.WrapPanel panel,
      string label,
      System.Collections.Generic.IDictionary<string, string> values,
      string key)
    {
      // The same 206/178 widths as AddReadOnlyText keep every field box the same size in the wrap
      // panel.
      Avalonia.Controls.Border element = this.FieldBox(label, out Avalonia.Controls.StackPanel fieldStack, 206.0);
      Avalonia.Controls.TextBox textBox = new Avalonia.Controls.TextBox();
      textBox.Text = Get(values, key, string.Empty);
      textBox.Width = 178.0;
      // Writes on every keystroke, with no re-render. Null text is stored as an empty string, so
      // the key always holds a string once edited.
      textBox.TextChanged += (EventHandler<Avalonia.Controls.TextChangedEventArgs>) ((sender, e) => values[key] = textBox.Text ?? string.Empty);
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) fieldStack.Children).Add((Avalonia.Controls.Control) textBox);
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) panel.Children).Add((Avalonia.Controls.Control) element);
    }
    /// <summary>
    /// Rebuilds all ATG cards from the document. Each card is titled by its position in the list
    /// plus one, not by its ID.
    /// </summary>
    private void RenderAtgs()
    {
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.AtgRowsPanel.Children).Clear();
      if (this.document.Atgs.Count == 0)
      {
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.AtgRowsPanel.Children).Add((Avalonia.Controls.Control) this.SecondaryText("No ATG channels have been added."));
      }
      else
      {
        for (int index = 0; index < this.document.Atgs.Count; ++index)
        {
          Models.AtgConfig atg = this.document.Atgs[index];
          // Comm defaults are applied on every render, so a comm type left by protocol defaults
          // gets its matching fields filled in.
          this.ApplyAtgCommDefaults((System.Collections.Generic.IDictionary<string, string>) atg.Values, Get((System.Collections.Generic.IDictionary<string, string>) atg.Values, "CommType", "Ethernet"));
          Avalonia.Controls.Border element1 = this.CreateCard();
          Avalonia.Controls.StackPanel stackPanel = new Avalonia.Controls.StackPanel();
          stackPanel.Spacing = 0.0;
          element1.Child = (Avalonia.Controls.Control) stackPanel;
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add(this.RowHeader("ATG " + (index + 1).ToString()));
          Avalonia.Controls.WrapPanel fieldsPanel = this.CreateFieldsPanel();
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add((Avalonia.Controls.Control) fieldsPanel);
          this.AddText(fieldsPanel, "ID", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "ID");
          this.AddCombo(fieldsPanel, "Protocol", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "Protocol", (System.Collections.Generic.IEnumerable<string>) Core.ProtocolRegistry.AtgKeys, (System.Action<string>) (value =>
          {
            // Only the ATG protocol defaults are applied here. The re-render then runs
            // ApplyAtgCommDefaults with whatever CommType those defaults left.
            atg.Values["Protocol"] = value;
            Core.IAtgProtocol atgProtocol1;
            if (Core.ProtocolRegistry.TryGetAtg(value, out atgProtocol1))
              atgProtocol1.ApplyDefaults((System.Collections.Generic.IDictionary<string, string>) atg.Values);
            this.RenderAtgs();
          }));
          this.AddCombo(fieldsPanel, "Comm Type", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "CommType", new string[2]
          {
            "Ethernet",
            "Serial"
          }, (System.Action<string>) (value =>
          {
            this.ApplyAtgCommDefaults((System.Collections.Generic.IDictionary<string, string>) atg.Values, value);
            this.RenderAtgs();
          }));
          // Both branches use the "Port" key, holding a serial port name in one mode and a network
          // port in the other.
          if (this.IsSerial((System.Collections.Generic.IDictionary<string, string>) atg.Values))
          {
            this.AddCombo(fieldsPanel, "Port", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "Port", this.ComPortOptions(), (System.Action<string>) null);
            this.AddText(fieldsPanel, "Baud", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "Baud");
            this.AddCombo(fieldsPanel, "Parity", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "Parity", new string[3]
            {
              "None",
              "Odd",
              "Even"
            }, (System.Action<string>) null);
            this.AddText(fieldsPanel, "Data Bits", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "DataBits");
            this.AddText(fieldsPanel, "Stop Bits", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "StopBits");
          }
          else
          {
            this.AddText(fieldsPanel, "IP Address", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "IPAddress");
            this.AddText(fieldsPanel, "Port", (System.Collections.Generic.IDictionary<string, string>) atg.Values, "Port");
          }
          Avalonia.Controls.StackPanel stackPanel1 = new Avalonia.Controls.StackPanel();
          stackPanel1.Spacing = 0.0;
          Avalonia.Controls.StackPanel element2 = stackPanel1;
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) element2.Children).Add(this.RowHeader("Tanks"));
          // Tanks are listed by ID only, read-only, all in one shared wrap panel.
          if (atg.Tanks.Count == 0)
            ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) element2.Children).Add(this.SecondaryText("No tanks have been added for this ATG."));
          else
          {
            Avalonia.Controls.WrapPanel fieldsPanel1 = this.CreateFieldsPanel();
            foreach (Models.ConfigRow configRow in atg.Tanks)
              this.AddReadOnlyText(fieldsPanel1, "Tank ID", (System.Collections.Generic.IDictionary<string, string>) configRow.Values, "ID");
            ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) element2.Children).Add((Avalonia.Controls.Control) fieldsPanel1);
          }
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add((Avalonia.Controls.Control) element2);
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.AtgRowsPanel.Children).Add((Avalonia.Controls.Control) element1);
        }
      }
    }
    /// <summary>
    /// Rebuilds all price-sign cards from the document.
    /// </summary>
    private void RenderPriceSigns()
    {
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.PriceSignRowsPanel.Children).Clear();
      if (this.document.PriceSigns.Count == 0)
      {
        ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.PriceSignRowsPanel.Children).Add((Avalonia.Controls.Control) this.SecondaryText("No price sign channels have been added."));
      }
      else
      {
        foreach (Models.PriceSignConfig priceSign1 in (System.Collections.Generic.List<Models.PriceSignConfig>) this.document.PriceSigns)
        {
          Models.PriceSignConfig priceSign = priceSign1;
          // Read once per render. The Comm Type options and the help text below both depend on it,
          // and a missing value falls back to "GENERIC".
          string protocol = Get((System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Protocol", "GENERIC");
          // Protocol defaults are applied on every render, not only when the protocol changes.
          this.ApplyPriceSignProtocolDefaults((System.Collections.Generic.IDictionary<string, string>) priceSign.Values, protocol);
          Avalonia.Controls.Border element1 = this.CreateCard();
          Avalonia.Controls.StackPanel stackPanel = new Avalonia.Controls.StackPanel();
          stackPanel.Spacing = 0.0;
          element1.Child = (Avalonia.Controls.Control) stackPanel;
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add(this.RowHeader("Price Sign Channel " + priceSign.ChannelId.ToString()));
          Avalonia.Controls.WrapPanel fieldsPanel = this.CreateFieldsPanel();
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add((Avalonia.Controls.Control) fieldsPanel);
          this.AddReadOnlyText(fieldsPanel, "Channel ID", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "ChannelID");
          this.AddOptionCombo(fieldsPanel, "Protocol", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Protocol", this.PriceSignProtocolOptions(), (System.Action<string>) (value =>
          {
            priceSign.Values["Protocol"] = value;
            this.ApplyPriceSignProtocolDefaults((System.Collections.Generic.IDictionary<string, string>) priceSign.Values, value);
            this.RenderPriceSigns();
          }));
          // The comm type list is protocol-specific. A protocol change re-renders, so this list is
          // rebuilt for the new protocol.
          this.AddCombo(fieldsPanel, "Comm Type", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "CommType", this.PriceSignCommTypeOptions(protocol), (System.Action<string>) (value =>
          {
            this.ApplyPriceSignCommDefaults((System.Collections.Generic.IDictionary<string, string>) priceSign.Values, value);
            this.RenderPriceSigns();
          }));
          if (this.IsSerial((System.Collections.Generic.IDictionary<string, string>) priceSign.Values))
          {
            this.AddCombo(fieldsPanel, "Port", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Port", this.ComPortOptions(), (System.Action<string>) null);
            this.AddText(fieldsPanel, "Baud", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Baud");
            this.AddCombo(fieldsPanel, "Parity", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Parity", new string[4]
            {
              "None",
              "Odd",
              "Even",
              "N"
            }, (System.Action<string>) null);
            this.AddText(fieldsPanel, "Data Bits", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "DataBits");
            this.AddText(fieldsPanel, "Stop Bits", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "StopBits");
          }
          else
          {
            this.AddText(fieldsPanel, "IP Address", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "IPAddress");
            this.AddText(fieldsPanel, "Port", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "Port");
          }
          this.AddText(fieldsPanel, "PPU DP", (System.Collections.Generic.IDictionary<string, string>) priceSign.Values, "PPUDP");
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) stackPanel.Children).Add(this.SecondaryText(this.PriceSignHelp(protocol)));
          ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) this.PriceSignRowsPanel.Children).Add((Avalonia.Controls.Control) element1);
        }
      }
    }
    /// <summary>
    /// No TextChanged handler is attached, so this box only displays the value and never writes
    /// back to the dictionary.
    /// </summary>
    private void AddReadOnlyText(
      Avalonia.Controls.WrapPanel panel,
      string label,
      System.Collections.Generic.IDictionary<string, string> values,
      string key)
    {
      Avalonia.Controls.Border element = this.FieldBox(label, out Avalonia.Controls.StackPanel fieldStack, 206.0);
      Avalonia.Controls.TextBox textBox1 = new Avalonia.Controls.TextBox();
      textBox1.Text = Get(values, key, string.Empty);
      textBox1.Width = 178.0;
      textBox1.IsReadOnly = true;
      textBox1.Foreground = Avalonia.Media.Brush.Parse("#CBD5E1");
      Avalonia.Controls.TextBox textBox2 = textBox1;
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) fieldStack.Children).Add((Avalonia.Controls.Control) textBox2);
      ((Avalonia.Collections.AvaloniaList<Avalonia.Controls.Control>) panel.Children).Add((Avalonia.Controls.Control) element);
    }
}
