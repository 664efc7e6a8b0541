using System;
using FDUtils;
using Avalonia;

namespace FD2Configuration;

class Program
{
    /// <summary>
    /// Windows UI, clipboard and file dialog APIs expect the main thread to be a single-threaded
    /// apartment.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        // Runs before the Avalonia app is built, so anything resolved against the working
        // directory during startup sees the directory it sets.
        Utils.SetWorkingDirectoryToProcessLocation();
        
        BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont();
}
