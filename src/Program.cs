/*
 * Sets the working directory to the process location, fills the protocol registry, makes sure the
 * data root exists, and then runs the Avalonia desktop app with `App` as its application class.
 */
using System;
using FDUtils;
using Avalonia;
using FD2Configuration.Core;

namespace FD2Configuration;

class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        Utils.SetWorkingDirectoryToProcessLocation();

        // Populate the protocol registry from the IProtocol implementations compiled
        // into this assembly.
        ProtocolRegistry.InitializeFromAssembly();
        Paths.EnsureDataRoot();

        BuildAvaloniaApp()
            .StartWithClassicDesktopLifetime(args);
    }

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace();
}
