/*
 * Opens the editor window headlessly and checks its starting state: exactly one POS row, the
 * status "Ready." and the version label text.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Xunit;

namespace FD2Configuration.Tests;

public class StartTests
{
    [AvaloniaFact]
    public void Window_starts_with_one_pos_row_ready_status_and_version()
    {
        var window = EditorWindow.Open();

        Assert.Single(window.Find<StackPanel>("PosRowsPanel").Children);
        Assert.Equal("Ready.", window.Status());
        Assert.Equal("v26.7.2", window.Find<TextBlock>("VersionText").Text);
    }
}
