/*
 * Handles the main window's button clicks and fills per-device default settings into string-keyed
 * value dictionaries. The Lantronix assignment reads the selected device's current config, builds
 * a payload with the new IP, mask and gateway, and sends it by unicast. The add and remove
 * handlers change the document's ATG, price sign and tank lists, renumber where needed, and
 * re-render. The dispenser, POS, ATG and price sign default helpers all read through Get, which
 * treats a missing or blank value as absent. The price sign protocol defaults run in a fixed
 * order, so the forced serial settings applied last override anything filled earlier.
 */
using System.Diagnostics;
using System.Net;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using FD2Configuration.Core;
using FD2Configuration.Models;
using FD2Configuration.Persistence;
using FDUtils.Lantronix;

namespace FD2Configuration;

public partial class MainWindow : Window
{
    /// <summary>
    /// Checks the selected device, the NIC and all three addresses before any network traffic, and
    /// each failed check sets a status and returns. Exceptions from the service calls or from
    /// ComputeDirectedBroadcast are caught and shown as status text. This matters because an
    /// exception escaping an async void handler would be raised on the UI context.
    /// </summary>
    private async void LantronixAssignButton_Click(object? sender, RoutedEventArgs e)
    {
        try
        {
            if (selectedLantronixDevice is null)
            {
                SetStatus("Select a Lantronix device first.");
                return;
            }

            if (LantronixNicCombo.SelectedItem is not NicChoice nic)
            {
                SetStatus("Select a network interface.");
                return;
            }

            // Parsing stops at the first failure, so the mask and gateway are only parsed if the
            // earlier values parse, and any one bad value rejects all three. IPAddress.TryParse
            // also accepts IPv6 text here.
            if (!IPAddress.TryParse(LantronixNewIpBox.Text, out var newIp) ||
                !IPAddress.TryParse(LantronixNewMaskBox.Text, out var newMask) ||
                !IPAddress.TryParse(LantronixNewGatewayBox.Text, out var newGateway))
            {
                SetStatus("New IP, mask, or gateway is invalid.");
                return;
            }

            var broadcast = ComputeDirectedBroadcast(nic.LocalIp, nic.Mask);

            SetStatus("Reading Lantronix configuration.");

            // The current config is read first because the payload below is built from it. It gets
            // the shorter 2000 ms timeout, and a null result ends the handler without sending
            // anything.
            var cfg = await lantronixService.ReadConfig0WithBroadcastFallbackAsync(
                localAdapterIp: nic.LocalIp,
                preferredTargetIp: selectedLantronixDevice.DeviceIp,
                broadcastAddress: broadcast,
                flags: 0x00,
                timeoutMs: 2000);

            if (cfg is null)
            {
                SetStatus("Device did not respond to config read.");
                return;
            }

            // The payload combines the config just read with the three new addresses, so a write
            // can only follow a successful read.
            var payload = cfg.ToPayload(newIp, newMask, newGateway);

            SetStatus("Sending Lantronix IP change.");

            // The change is sent to the device's current IP through the chosen adapter, with a
            // 4000 ms timeout, which is double the read's.
            await lantronixService.ApplyStaticIpWireExactUnicastOnlyAsync(
                localAdapterIp: nic.LocalIp,
                targetIp: selectedLantronixDevice.DeviceIp,
                payload: payload,
                flags: 0x00,
                timeoutMs: 4000);

            // Once the device applies the change, selectedLantronixDevice.DeviceIp no longer
            // matches the device, which is why the user is told to discover again.
            SetStatus("IP change sent. Discover again after the device applies it.");
        }
        catch (Exception ex)
        {
            SetStatus("Lantronix IP assignment failed: " + ex.Message);
        }
    }

    /// <summary>
    /// Keeps the untranslated message in lastStatus and shows the text passed through T.
    /// </summary>
    private void SetStatus(string message)
    {
        lastStatus = message;
        StatusText.Text = T(message);
    }

    private void AddAtgButton_Click(object? sender, RoutedEventArgs e)
    {
        // A new ATG is always created with "VR350" and appended at the end, and ATGs are not
        // renumbered.
        document.Atgs.Add(XmlConfigStore.CreateAtg("VR350"));
        RenderAtgs();
    }

    private void AddPriceSignButton_Click(object? sender, RoutedEventArgs e)
    {
        // Renumbering first makes the ids exactly 1..n, so NextId returns n+1. With three signs,
        // the new sign gets id 4.
        ReorderPriceSigns();
        var id = NextId(document.PriceSigns.Select(p => p.ChannelId));
        document.PriceSigns.Add(XmlConfigStore.CreatePriceSign(id, "GENERIC"));
        RenderPriceSigns();
    }

    private void RemovePriceSignButton_Click(object? sender, RoutedEventArgs e)
    {
        // Only the last sign is removed. On an empty list nothing is removed, but the list is
        // still renumbered and rendered.
        if (document.PriceSigns.Count > 0)
        {
            document.PriceSigns.RemoveAt(document.PriceSigns.Count - 1);
        }

        ReorderPriceSigns();
        RenderPriceSigns();
    }

    private void RemoveAtgButton_Click(object? sender, RoutedEventArgs e)
    {
        // Removes only the last ATG, and there is no renumbering step for ATGs.
        if (document.Atgs.Count > 0)
        {
            document.Atgs.RemoveAt(document.Atgs.Count - 1);
        }

        RenderAtgs();
    }

    private void AddTanksButton_Click(object? sender, RoutedEventArgs e)
    {
        if (document.Atgs.Count == 0)
        {
            SetStatus("Add an ATG first.");
            return;
        }

        // Tanks always go to the most recently added ATG, and its existing tanks are replaced
        // rather than added to.
        var atg = document.Atgs[^1];
        // Text that is not a number becomes 1, and numbers are clamped to 1..64. The box is then
        // rewritten with the value actually used, so "200" shows as 64.
        var count = ParseCount(TankCountBox.Text, 1, 64);
        TankCountBox.Text = count.ToString();
        atg.Tanks.Clear();
        for (var i = 1; i <= count; i++)
        {
            // The new tanks are numbered 1..count by position.
            atg.Tanks.Add(XmlConfigStore.CreateAtgTank(i));
        }

        RenderAtgs();
    }

    private void HighlightSelectedLantronixDevice(Button selectedButton)
    {
        // Resets every Button child to the unselected class and colours, skipping non-button
        // children, so exactly one shown button ends up marked.
        foreach (var child in LantronixDevicesPanel.Children)
        {
            if (child is not Button button)
            {
                continue;
            }

            button.Classes.Remove("selected");
            ApplyLantronixDeviceButtonVisual(button, selected: false);
        }

        selectedButton.Classes.Add("selected");
        ApplyLantronixDeviceButtonVisual(selectedButton, selected: true);
    }

    /// <summary>
    /// Sets the brushes and border width directly on the button as well as through the "selected"
    /// class. The selected state also gets a 2-pixel border instead of 1.
    /// </summary>
    private static void ApplyLantronixDeviceButtonVisual(Button button, bool selected)
    {
        if (selected)
        {
            button.Background = Brush.Parse("#1D4ED8");
            button.Foreground = Brush.Parse("#FFFFFF");
            button.BorderBrush = Brush.Parse("#DBEAFE");
            button.BorderThickness = new Avalonia.Thickness(2);
        }
        else
        {
            button.Background = Brush.Parse("#1F2937");
            button.Foreground = Brush.Parse("#FFFFFF");
            button.BorderBrush = Brush.Parse("#374151");
            button.BorderThickness = new Avalonia.Thickness(1);
        }
    }

    /// <summary>
    /// Returns the smallest positive integer not already taken. For example, {1, 2, 4} gives 3 and
    /// an empty input gives 1. Duplicate ids do no harm because they collapse in the set.
    /// </summary>
    private static int NextId(IEnumerable<int> existing)
    {
        var taken = new HashSet<int>(existing);
        var next = 1;
        while (taken.Contains(next))
        {
            next++;
        }

        return next;
    }

    /// <summary>
    /// Null or non-numeric text becomes the minimum, and other values are clamped. With a range of
    /// 1..64, "-5" gives 1 and "100" gives 64.
    /// </summary>
    private static int ParseCount(string? text, int minimum, int maximum)
    {
        if (!int.TryParse(text, out var parsed))
        {
            parsed = minimum;
        }

        return Math.Clamp(parsed, minimum, maximum);
    }

    private IEnumerable<string> ComPortOptions()
    {
        // A fixed list of COM1 through COM25, whatever ports actually exist.
        for (var port = 1; port <= 25; port++)
        {
            yield return "COM" + port;
        }
    }

    private IEnumerable<OptionItem> DispenserProtocolOptions()
    {
        foreach (var key in ProtocolRegistry.DispenserKeys)
        {
            // Only two registry keys, matched case-insensitively, get friendlier display text. The
            // option's value stays the raw registry key.
            var display = key.Equals("Bennett", StringComparison.OrdinalIgnoreCase) ? "Bennett CL" :
                          key.Equals("Bennett485", StringComparison.OrdinalIgnoreCase) ? "Bennett 485" : key;
            yield return new OptionItem(display, key);
        }
    }

    private bool IsSerial(IDictionary<string, string> values)
    {
        // A missing or blank CommType counts as Ethernet, so only an explicit "Serial" returns
        // true.
        return Get(values, "CommType", "Ethernet").Equals("Serial", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Removes the field names of every registered dispenser protocol, not just the previous one.
    /// Removal uses the dictionary's own key comparer.
    /// </summary>
    private void ClearDispenserProtocolFields(IDictionary<string, string> values)
    {
        foreach (var key in DispenserProtocolFieldNames())
        {
            values.Remove(key);
        }
    }

    /// <summary>
    /// Builds the union of channel and position field names across all dispenser protocols in a
    /// case-insensitive set. Protocol keys that TryGetDispenser cannot resolve are skipped.
    /// </summary>
    private static IEnumerable<string> DispenserProtocolFieldNames()
    {
        var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var protocol in ProtocolRegistry.DispenserKeys)
        {
            if (!ProtocolRegistry.TryGetDispenser(protocol, out var definition))
            {
                continue;
            }

            foreach (var field in definition.ChannelFields())
            {
                names.Add(field.Name);
            }

            foreach (var field in definition.PositionFields())
            {
                names.Add(field.Name);
            }
        }

        return names;
    }

    private void ApplyDispenserCommDefaults(IDictionary<string, string> values, string commType)
    {
        if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
        {
            var port = Get(values, "Port", Get(values, "IPAddress", string.Empty));
            var normalized = port.StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? port : "COM1";
            values["Port"] = normalized;
            values["IPAddress"] = normalized;
            return;
        }

        var protocol = Get(values, "Protocol", "Generic");
        var currentHost = Get(values, "IPAddress", string.Empty);
        // A host that is blank or a leftover COM name from serial mode is replaced with the
        // protocol's default IP. Any other host is kept.
        if (string.IsNullOrWhiteSpace(currentHost) || currentHost.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
        {
            values["IPAddress"] = Defaults.IpForDispenserProtocol(protocol);
        }
    }

    private static void ApplyPosCommDefaults(IDictionary<string, string> values, string commType)
    {
        if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
        {
            var port = Get(values, "Port", string.Empty);
            values["Port"] = port.StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? port : "COM1";
            return;
        }

        // Unlike the ATG and price sign helpers, POS Ethernet always overwrites Port with the
        // default, even if a port was already set.
        values["Port"] = Defaults.PosPort;
    }

    private IEnumerable<OptionItem> PriceSignProtocolOptions()
    {
        // The second argument of each option is the protocol key that the default, help and
        // comm-type methods match against.
        yield return new OptionItem("Generic (supported)", "GENERIC");
        yield return new OptionItem("Novyc (supported)", "NOVYC");
        yield return new OptionItem("Bever (supported)", "BEVER");
        yield return new OptionItem("Daktronics (supported)", "DAKTRONICS");
        yield return new OptionItem("Everbrite (supported)", "EVERBRITE");
        yield return new OptionItem("Numeritex (legacy)", "NUMERITEX");
        yield return new OptionItem("Gilbarco / Passport Compatible (supported)", "PASSPORTCOMPATIBLE");
        yield return new OptionItem("PWM (supported)", "PWM");
        yield return new OptionItem("Skyline (supported)", "SKYLINE");
        yield return new OptionItem("Verifone Compatible (supported)", "VERIFONECOMPATIBLE");
    }

    private IEnumerable<string> PriceSignCommTypeOptions(string protocol)
    {
        // Serial is always offered, and Ethernet only when PriceSignSupportsEthernet accepts the
        // protocol.
        yield return "Serial";
        if (PriceSignSupportsEthernet(protocol))
        {
            yield return "Ethernet";
        }
    }

    private void ApplyAtgCommDefaults(IDictionary<string, string> values, string commType)
    {
        // For serial, only blank baud, parity, data bits and stop bits are filled, and existing
        // values are kept. A non-COM port becomes COM1.
        if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
        {
            var port = Get(values, "Port", string.Empty);
            values["Port"] = port.StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? port : "COM1";
            if (string.IsNullOrWhiteSpace(Get(values, "Baud", string.Empty))) values["Baud"] = "9600";
            if (string.IsNullOrWhiteSpace(Get(values, "Parity", string.Empty))) values["Parity"] = "None";
            if (string.IsNullOrWhiteSpace(Get(values, "DataBits", string.Empty))) values["DataBits"] = "8";
            if (string.IsNullOrWhiteSpace(Get(values, "StopBits", string.Empty))) values["StopBits"] = "1";
            return;
        }

        // For Ethernet, the IP is filled only when blank, while a blank port or a leftover COM
        // port is replaced with the ATG default.
        if (string.IsNullOrWhiteSpace(Get(values, "IPAddress", string.Empty))) values["IPAddress"] = "192.168.0.210";
        var currentPort = Get(values, "Port", string.Empty);
        if (string.IsNullOrWhiteSpace(currentPort) || currentPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase)) values["Port"] = Defaults.AtgPort;
    }

    private void ApplyPriceSignProtocolDefaults(IDictionary<string, string> values, string protocol)
    {
        // CommType is forced to Serial unless the protocol supports Ethernet and the values
        // already say Ethernet. A missing CommType counts as Serial here.
        if (!PriceSignSupportsEthernet(protocol) ||
            !Get(values, "CommType", "Serial").Equals("Ethernet", StringComparison.OrdinalIgnoreCase))
        {
            values["CommType"] = "Serial";
        }
        // PPUDP is forced for three protocols, with DAKTRONICS and PASSPORTCOMPATIBLE set to 3 and
        // SKYLINE set to 2. Every other protocol only gets 3 when the value is blank.
        if (protocol.Equals("DAKTRONICS", StringComparison.OrdinalIgnoreCase) ||
            protocol.Equals("PASSPORTCOMPATIBLE", StringComparison.OrdinalIgnoreCase))
        {
            values["PPUDP"] = "3";
        }
        else if (protocol.Equals("SKYLINE", StringComparison.OrdinalIgnoreCase))
        {
            values["PPUDP"] = "2";
        }
        else if (string.IsNullOrWhiteSpace(Get(values, "PPUDP", string.Empty)))
        {
            values["PPUDP"] = "3";
        }

        // CommType is re-read after the forcing above, and the required serial settings run last
        // so they override the blanks the comm defaults just filled.
        ApplyPriceSignCommDefaults(values, Get(values, "CommType", "Serial"));
        ApplyRequiredPriceSignSerialSettings(values, protocol);
    }

    private void ApplyPriceSignCommDefaults(IDictionary<string, string> values, string commType)
    {
        if (commType.Equals("Serial", StringComparison.OrdinalIgnoreCase))
        {
            var port = Get(values, "Port", string.Empty);
            values["Port"] = port.StartsWith("COM", StringComparison.OrdinalIgnoreCase) ? port : "COM1";
            if (string.IsNullOrWhiteSpace(Get(values, "Baud", string.Empty))) values["Baud"] = "9600";
            if (string.IsNullOrWhiteSpace(Get(values, "Parity", string.Empty))) values["Parity"] = "None";
            if (string.IsNullOrWhiteSpace(Get(values, "DataBits", string.Empty))) values["DataBits"] = "8";
            if (string.IsNullOrWhiteSpace(Get(values, "StopBits", string.Empty))) values["StopBits"] = "1";
            return;
        }

        // Same pattern as the ATG defaults, except a blank Ethernet IP defaults to 127.0.0.1.
        if (string.IsNullOrWhiteSpace(Get(values, "IPAddress", string.Empty))) values["IPAddress"] = "127.0.0.1";
        var currentPort = Get(values, "Port", string.Empty);
        if (string.IsNullOrWhiteSpace(currentPort) || currentPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase)) values["Port"] = Defaults.PriceSignTcpPort;
    }

    private static bool PriceSignSupportsEthernet(string protocol)
    {
        // Only GENERIC, compared case-insensitively, may use Ethernet.
        return protocol.Equals("GENERIC", StringComparison.OrdinalIgnoreCase);
    }

    private static void ApplyRequiredPriceSignSerialSettings(IDictionary<string, string> values, string protocol)
    {
        // GENERIC keeps whatever serial settings the user entered, while every other protocol has
        // baud, parity, data bits and stop bits overwritten.
        if (protocol.Equals("GENERIC", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // Protocols not listed get 9600/None/8. PWM, for example, ends up as 1200 baud, Even
        // parity, 7 data bits and 1 stop bit.
        var settings = protocol.ToUpperInvariant() switch
        {
            "BEVER" => ("19200", "Even", "8"),
            "PWM" => ("1200", "Even", "7"),
            "SKYLINE" => ("1200", "None", "8"),
            "PASSPORTCOMPATIBLE" => ("1200", "None", "8"),
            _ => ("9600", "None", "8")
        };
        values["Baud"] = settings.Item1;
        values["Parity"] = settings.Item2;
        values["DataBits"] = settings.Item3;
        values["StopBits"] = "1";
    }

    private string PriceSignHelp(string protocol)
    {
        var selected = protocol.ToUpperInvariant();
        // The language codes are compared exactly, so "es" and "fr" get their own text and
        // anything else falls through to English. In every language, an unknown protocol gets the
        // legacy-driver message.
        if (currentLanguage == "es")
        {
            return selected switch
            {
                "GENERIC" => "Ruta PCC compatible. Ethernet usa de forma predeterminada el simulador de letreros en TCP 11001.",
                "NOVYC" => "Novyc EPC-S2/EPC-S4: seis niveles, RS-232 9600 8/N/1.",
                "BEVER" => "Bever iDP: ocho precios, RS-232 19200 8/E/1; el comando 100 se actualiza cada 10 segundos.",
                "DAKTRONICS" => "Daktronics: cinco productos, RS-232 9600 8/N/1; usa tres decimales fijos.",
                "EVERBRITE" => "Everbrite: cinco líneas, RS-232 9600 8/N/1 con verificación de lectura.",
                "PWM" => "PWM revisión interna 3: hasta dieciséis productos, 1200 7/E/1 con protocolo DLE.",
                "SKYLINE" => "Skyline: seis productos asignados, 1200 8/N/1; usa dos decimales fijos.",
                "PASSPORTCOMPATIBLE" => "Interfaz Gilbarco TS-1000/G-Site PSC: ocho categorías, 1200 8/N/1, tres decimales fijos y verificación.",
                "VERIFONECOMPATIBLE" => "VeriFone 1.00.11: productos 00-99, RS-232 9600 8/N/1 con confirmación de estado.",
                _ => "Controlador heredado/no verificado: puede cargarse, pero no guardarse."
            };
        }

        if (currentLanguage == "fr")
        {
            return selected switch
            {
                "GENERIC" => "Chemin PCC pris en charge. Ethernet utilise par défaut le simulateur de panneaux sur TCP 11001.",
                "NOVYC" => "Novyc EPC-S2/EPC-S4 : six niveaux, RS-232 9600 8/N/1.",
                "BEVER" => "Bever iDP : huit prix, RS-232 19200 8/E/1 ; la commande 100 est actualisée toutes les 10 secondes.",
                "DAKTRONICS" => "Daktronics : cinq produits, RS-232 9600 8/N/1 ; trois décimales fixes.",
                "EVERBRITE" => "Everbrite : cinq lignes, RS-232 9600 8/N/1 avec vérification par relecture.",
                "PWM" => "PWM révision interne 3 : jusqu’à seize produits, 1200 7/E/1 avec protocole DLE.",
                "SKYLINE" => "Skyline : six produits associés, 1200 8/N/1 ; deux décimales fixes.",
                "PASSPORTCOMPATIBLE" => "Interface Gilbarco TS-1000/G-Site PSC : huit catégories, 1200 8/N/1, trois décimales fixes et relecture.",
                "VERIFONECOMPATIBLE" => "VeriFone 1.00.11 : produits 00-99, RS-232 9600 8/N/1 avec confirmation d’état.",
                _ => "Pilote hérité/non vérifié : le chargement est possible, mais pas l’enregistrement."
            };
        }

        return selected switch
        {
            "GENERIC" => "Supported PCC path. Ethernet defaults to the Price Sign Simulator on TCP 11001.",
            "NOVYC" => "Novyc EPC-S2/EPC-S4: six levels, RS-232 9600 8/N/1.",
            "BEVER" => "Bever iDP: eight prices, RS-232 19200 8/E/1; command 100 is refreshed every 10 seconds.",
            "DAKTRONICS" => "Daktronics: five products, RS-232 9600 8/N/1; prices use the protocol's fixed three decimals.",
            "EVERBRITE" => "Everbrite: five lines, RS-232 9600 8/N/1 with set/read-back verification.",
            "PWM" => "PWM in-house revision 3: up to sixteen products, 1200 7/E/1 using the documented DLE handshake.",
            "SKYLINE" => "Skyline: six mapped commodities, 1200 8/N/1; prices use the protocol's fixed two decimals.",
            "PASSPORTCOMPATIBLE" => "Gilbarco TS-1000/G-Site PSC interface: eight categories, 1200 8/N/1 with fixed three-decimal prices and read-back.",
            "VERIFONECOMPATIBLE" => "VeriFone 1.00.11: product IDs 00-99, RS-232 9600 8/N/1 with status confirmation.",
            _ => "Legacy/unverified driver: configuration can be loaded, but saving is blocked."
        };
    }

    private void ReorderDispenserChannels()
    {
        // Channel ids follow list position as 1..n, so ids are only stable until the next insert
        // or removal.
        for (var i = 0; i < document.DispenserChannels.Count; i++)
        {
            document.DispenserChannels[i].ChannelId = i + 1;
        }
    }

    private void ReorderReaderChannels()
    {
        for (var i = 0; i < document.ReaderChannels.Count; i++)
        {
            document.ReaderChannels[i].ChannelId = i + 1;
        }
    }

    private void ReorderPriceSigns()
    {
        for (var i = 0; i < document.PriceSigns.Count; i++)
        {
            // Price signs keep the id in two places, the ChannelId property and the "ChannelID"
            // value string, and both are rewritten together.
            document.PriceSigns[i].ChannelId = i + 1;
            document.PriceSigns[i].Values["ChannelID"] = (i + 1).ToString();
        }
    }

    private static void AdjustCount(TextBox box, int delta)
    {
        // The value is clamped once while parsing and again after the delta is applied. For
        // example, "64" plus 1 stays 64, and "abc" minus 1 becomes 1 - 1 = 0, which is raised to
        // 1.
        var value = ParseCount(box.Text, 1, 64) + delta;
        if (value < 1)
        {
            value = 1;
        }

        if (value > 64)
        {
            value = 64;
        }

        box.Text = value.ToString();
    }

    private static string Get(IDictionary<string, string> values, string key, string fallback)
    {
        // A value that is present but blank or whitespace returns the fallback, just like a
        // missing key.
        return values.TryGetValue(key, out var value) && !string.IsNullOrWhiteSpace(value) ? value : fallback;
    }

    private bool IsTruthy(string value)
    {
        // True only for exactly "1", or for "true" or "yes" in any case, and everything else is
        // false.
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase);
    }

    private static void OpenPath(string path)
    {
        try
        {
            // UseShellExecute makes the operating system open the path with its associated
            // application. Any failure is caught and ignored without a status message.
            Process.Start(new ProcessStartInfo
            {
                FileName = path,
                UseShellExecute = true
            });
        }
        catch
        {
        }
    }

    private static IPAddress ComputeDirectedBroadcast(IPAddress ip, IPAddress mask)
    {
        var ipBytes = ip.GetAddressBytes();
        var maskBytes = mask.GetAddressBytes();

        if (ipBytes.Length != 4 || maskBytes.Length != 4)
        {
            throw new InvalidOperationException("IPv4 only.");
        }

        var result = new byte[4];

        for (var i = 0; i < 4; i++)
        {
            result[i] = (byte)(ipBytes[i] | (byte)~maskBytes[i]);
        }

        return new IPAddress(result);
    }
}
