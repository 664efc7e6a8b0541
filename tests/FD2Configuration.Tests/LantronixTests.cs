/*
 * Starts two simulated devices on loopback addresses and drives the editor's Lantronix panel.
 * Assign with no device chosen is refused. Discover lists both devices. Assigning a new address to
 * one is acknowledged, and a second Discover finds it there. The window's handlers finish
 * asynchronously, so each press polls the status text.
 */
using System.Net;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using LantronixDevice;
using Xunit;

namespace FD2Configuration.Tests;

public class LantronixTests
{
    [AvaloniaFact]
    public async Task Discover_lists_the_devices_and_assign_ip_moves_one()
    {
        // Cancelling this token at the end stops both devices, and awaiting their tasks lets them
        // close their sockets before the test ends.
        using var stop = new CancellationTokenSource();
        // The devices bind their sockets here, before anything is sent.
        var devices = new[] { "127.0.0.2", "127.0.0.3" }.Select(a => new SimulatedDevice(IPAddress.Parse(a))).ToList();
        var running = devices.Select(d => Task.Run(() => d.RunAsync(stop.Token))).ToList();
        var window = EditorWindow.Open();
        var nics = window.Find<ComboBox>("LantronixNicCombo");
        // Discovery broadcasts, so only the loopback interface may be chosen.
        nics.SelectedItem = nics.Items.OfType<NicChoice>().Single(n => n.LocalIp.Equals(IPAddress.Loopback));

        window.Click("LantronixAssignButton");
        // This is checked before any discovery, while no device has been selected.
        Assert.Equal("Select a Lantronix device first.", window.Status());

        // Only the prefix is awaited, since the rest of the discovery status varies.
        await ClickAndWait(window, "LantronixDiscoverButton", "Discovered ");
        var found = DeviceButtons(window);
        Assert.Equal(2, found.Count);

        found.Single(b => b.Content!.ToString()!.StartsWith("127.0.0.2 ")).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        window.Find<TextBox>("LantronixNewIpBox").Text = "127.0.0.9";
        window.Find<TextBox>("LantronixNewMaskBox").Text = "255.0.0.0";
        window.Find<TextBox>("LantronixNewGatewayBox").Text = "127.0.0.1";
        await ClickAndWait(window, "LantronixAssignButton", "IP change sent.");
        Assert.Equal("IP change sent. Discover again after the device applies it.", window.Status());

        await ClickAndWait(window, "LantronixDiscoverButton", "Discovered ");
        // Contains is used rather than a count, so only the device at its new address is required.
        Assert.Contains(DeviceButtons(window), b => b.Content!.ToString()!.StartsWith("127.0.0.9 "));

        stop.Cancel();
        await Task.WhenAll(running);
    }

    private static List<Button> DeviceButtons(MainWindow window) =>
        window.Find<StackPanel>("LantronixDevicesPanel").Children.OfType<Button>().ToList();

    /// <summary>
    /// Presses the button and lets the window's handler run until the status starts with the
    /// expected text, or ten seconds pass.
    /// </summary>
    private static async Task ClickAndWait(MainWindow window, string button, string expected)
    {
        window.Click(button);
        // This polls every 50 ms, up to 200 times. On timeout it returns silently and leaves the
        // caller's next assertion to fail.
        for (var waited = 0; waited < 10000 && !window.Status().StartsWith(expected); waited += 50)
        {
            await Task.Delay(50);
        }
    }
}
