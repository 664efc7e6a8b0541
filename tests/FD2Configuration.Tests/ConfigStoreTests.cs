/*
 * Checks the XML configuration store and the window built on it. A saved document loads back and
 * saves again to identical text, with defaults from the creators intact. An invalid document is
 * refused before any file is written. The window reports load and save failures without dropping
 * its rows. Loading accepts alternate element names, turns yes/no text into 1/0, and numbers
 * entries that lack a usable ID by their position. xUnit builds a new instance for each test, so
 * every test gets its own temporary folder, deleted with its contents afterwards.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using FD2Configuration.Core;
using FD2Configuration.Models;
using FD2Configuration.Persistence;
using Xunit;

namespace FD2Configuration.Tests;

public sealed class ConfigStoreTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly XmlConfigStore store = new();

    /// <summary>
    /// The registry is shared across tests, so it is filled again from the editor's assembly before
    /// every test.
    /// </summary>
    public ConfigStoreTests() => ProtocolRegistry.InitializeFromAssembly(typeof(MainWindow).Assembly);

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public void Saved_document_loads_back_with_the_same_settings()
    {
        var document = new ConfigDocument();
        document.PosRows.Add(XmlConfigStore.CreatePosRow());
        // CommType is set before the position is created, since the position's creator is handed
        // the channel's values.
        var channel = XmlConfigStore.CreateDispenserChannel(1, "Gilbarco");
        channel.Values["CommType"] = "Serial";
        channel.Positions.Add(XmlConfigStore.CreateDispenserPosition("Gilbarco", 1, channel.Values));
        document.DispenserChannels.Add(channel);
        var reader = XmlConfigStore.CreateReaderChannel(1, "CONEXXUS");
        reader.Readers.Add(XmlConfigStore.CreateReader("CONEXXUS", 1));
        reader.Readers[0].Values["QUICKCHIP"] = "NO";
        document.ReaderChannels.Add(reader);
        var atg = XmlConfigStore.CreateAtg("INCON");
        atg.Tanks.Add(XmlConfigStore.CreateAtgTank(1));
        document.Atgs.Add(atg);
        document.PriceSigns.Add(XmlConfigStore.CreatePriceSign(1, "PWM"));
        var first = Path.Combine(folder, "config.xml");
        var second = Path.Combine(folder, "again.xml");

        store.Save(first, document);
        var loaded = store.Load(first);
        // Saving what was loaded must give the same text as the first save, so loading may neither
        // drop nor alter anything the store writes.
        store.Save(second, loaded);

        Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
        // The test never set Port, MODEL or Baud, so these assertions show that values filled in
        // by the creators survive a save and a load.
        Assert.Equal("COM1", loaded.DispenserChannels[0].Values["Port"]);
        Assert.Equal("Standard", loaded.DispenserChannels[0].Positions[0].Values["MODEL"]);
        Assert.Equal("NO", loaded.ReaderChannels[0].Readers[0].Values["QUICKCHIP"]);
        Assert.Equal("INCON", loaded.Atgs[0].Values["Protocol"]);
        Assert.Equal("1200", loaded.PriceSigns[0].Values["Baud"]);
    }

    [Fact]
    public void Invalid_document_is_refused_with_the_validators_message_and_no_file()
    {
        var document = new ConfigDocument();
        document.PriceSigns.Add(XmlConfigStore.CreatePriceSign(1, "NUMERITEX"));
        var path = Path.Combine(folder, "config.xml");

        // NUMERITEX is refused by validation. The message names the section, channel and protocol.
        var error = Assert.Throws<InvalidOperationException>(() => store.Save(path, document));

        Assert.StartsWith("Price sign channel 1: NUMERITEX is a legacy/unverified driver", error.Message);
        // No file exists afterwards, so validation runs before anything is written.
        Assert.False(File.Exists(path));
    }

    [AvaloniaFact]
    public void Window_reports_a_file_it_cannot_load_or_save_and_keeps_its_settings()
    {
        var window = EditorWindow.Open();
        window.Click("AddPosButton");
        PickedFile.Path = Path.Combine(folder, "config.xml");
        // The document is cut off with its elements left open, so parsing fails and the load has
        // to be reported.
        File.WriteAllText(PickedFile.Path, "<Config><POS>");

        window.Click("LoadButton");
        // The load handler runs asynchronously, so the dispatcher queue is drained before the
        // status is read.
        Dispatcher.UIThread.RunJobs();

        Assert.StartsWith("Configuration not loaded: ", window.Status());
        // This is the row count expected after the single AddPos click, checked after the failed
        // load, so a failed load must leave the existing rows in place.
        Assert.Equal(2, window.Find<StackPanel>("PosRowsPanel").Children.Count);

        // The "missing" folder is never created, so writing into it fails and the save must be
        // reported.
        PickedFile.Path = Path.Combine(folder, "missing", "config.xml");
        window.Click("SaveButton");
        Dispatcher.UIThread.RunJobs();

        Assert.StartsWith("Configuration not saved: ", window.Status());
    }

    [Fact]
    public void Load_takes_alternate_names_normalises_yes_no_and_falls_back_to_place()
    {
        var path = Path.Combine(folder, "config.xml");
        File.WriteAllText(path, """
            <Config>
              <DISPENSERCHANNEL><DriveAwayForceStop>30</DriveAwayForceStop><REARMONNOFLOW> No </REARMONNOFLOW></DISPENSERCHANNEL>
              <READERCHANNEL>
                <HouseCardMagSoftKeyEnabled>yes</HouseCardMagSoftKeyEnabled>
                <PrivateLabelMagSoftKeyText>Manual</PrivateLabelMagSoftKeyText>
                <ManualFallbackMagSoftKeyId>7</ManualFallbackMagSoftKeyId><HouseCardMagSoftKeyId>9</HouseCardMagSoftKeyId>
                <HouseCardMagBackSoftKeyText>Back</HouseCardMagBackSoftKeyText>
              </READERCHANNEL>
              <ATG><TANKS><TANK ID="4" /><TANK id="A" /><TANK><ID>6</ID></TANK></TANKS></ATG>
              <PRICESIGN /><PRICESIGN />
            </Config>
            """);

        var loaded = store.Load(path);

        var channel = loaded.DispenserChannels.Single();
        // The channel has no ID in the file, so it is numbered by its position and becomes 1.
        Assert.Equal(1, channel.ChannelId);
        // DriveAwayForceStop is read as DriveAwayForceStopSeconds, and " No " under REARMONNOFLOW
        // is trimmed and stored as "0" under REARMNOFLOW.
        Assert.Equal("30", channel.Values["DriveAwayForceStopSeconds"]);
        Assert.Equal("0", channel.Values["REARMNOFLOW"]);
        var reader = loaded.ReaderChannels.Single().Values;
        Assert.Equal("1", reader["ManualFallbackMagSoftKeyEnabled"]);
        Assert.Equal("Manual", reader["ManualFallbackMagSoftKeyText"]);
        // Both ManualFallbackMagSoftKeyId (7) and the alternate HouseCardMagSoftKeyId (9) are
        // present, and 7 is expected, so the alternate that follows does not overwrite the field's
        // own name.
        Assert.Equal("7", reader["ManualFallbackMagSoftKeyId"]);
        Assert.Equal("Back", reader["ManualFallbackMagCancelSoftKeyText"]);
        // Tank 1 has ID="4". Tank 2 has only a lowercase id="A", so it falls back to its position,
        // 2. Tank 3 gives 6 through an ID child element.
        Assert.Equal(["4", "2", "6"], loaded.Atgs.Single().Tanks.Select(t => t.Values["ID"]));
        // Neither price sign has an ID, so they take positions 1 and 2.
        Assert.Equal([1, 2], loaded.PriceSigns.Select(s => s.ChannelId));
    }
}
