using System;
using Avalonia;
using FD2Configuration.Core;

namespace FD2Configuration
{
    internal static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Populate the protocol registry from the IProtocol implementations compiled
            // into this assembly.
            ProtocolRegistry.InitializeFromAssembly();
            Paths.EnsureDataRoot();

            // Both setup calls run before the Avalonia lifetime starts, so no window or view model
            // can run before the registry and data root are prepared.
            BuildAvaloniaApp()
                .StartWithClassicDesktopLifetime(args);
        }

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .WithInterFont()
                .LogToTrace();
    }
}
