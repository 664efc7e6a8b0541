using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Interactivity;
using FD2Configuration;
using FD2Configuration.Core;

[assembly: AvaloniaTestApplication(typeof(FD2Configuration.Tests.EditorWindow))]

namespace FD2Configuration.Tests;

/// <summary>
/// The editor's window as the program builds it, on Avalonia's headless platform.
/// </summary>
public static class EditorWindow
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public static MainWindow Open()
    {
        ProtocolRegistry.InitializeFromAssembly(typeof(MainWindow).Assembly);
        var window = new MainWindow();
        window.Show();
        return window;
    }

    public static T Find<T>(this MainWindow window, string name) where T : Control =>
        window.FindControl<T>(name) ?? throw new InvalidOperationException(name + " not found");

    public static void Click(this MainWindow window, string button) =>
        window.Find<Button>(button).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    public static string Status(this MainWindow window) => window.Find<TextBlock>("StatusText").Text ?? "";
}
