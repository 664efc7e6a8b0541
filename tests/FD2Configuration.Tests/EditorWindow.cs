using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Headless;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using FD2Configuration;
using FD2Configuration.Core;

[assembly: AvaloniaTestApplication(typeof(FD2Configuration.Tests.EditorWindow))]
// The protocol registry is shared and filled again by each test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace FD2Configuration.Tests;

/// <summary>
/// The editor's window as the program builds it, on Avalonia's headless platform.
/// </summary>
public static class EditorWindow
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions())
            .With<IStorageProviderFactory>(new PickedFile());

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

    /// <summary>
    /// The content of the index-th tab of a channel tab control.
    /// </summary>
    public static Control Tab(this MainWindow window, string tabs, int index) =>
        (Control)((TabItem)window.Find<TabControl>(tabs).Items[index]!).Content!;

    public static List<string> TabHeaders(this MainWindow window, string tabs) =>
        window.Find<TabControl>(tabs).Items.OfType<TabItem>().Select(t => (string)t.Header!).ToList();

    /// <summary>
    /// The controls of every field box captioned with the label, in the order they are shown.
    /// </summary>
    public static List<T> Fields<T>(this Control scope, string label) where T : Control =>
        scope.GetLogicalDescendants().OfType<StackPanel>()
            .Where(p => p.Children.FirstOrDefault() is TextBlock caption && caption.Text == label)
            .SelectMany(p => p.Children.OfType<T>()).ToList();

    public static T Field<T>(this Control scope, string label) where T : Control => scope.Fields<T>(label).First();

    public static List<string?> Texts(this Control scope, string label) => scope.Fields<TextBox>(label).Select(t => t.Text).ToList();

    public static string? Selected(this Control scope, string label) => (scope.Field<ComboBox>(label).SelectedItem as OptionItem)?.Value;

    /// <summary>
    /// Types into the first field with the label; the text box reports the change asynchronously.
    /// </summary>
    public static void Enter(this Control scope, string label, string text)
    {
        scope.Field<TextBox>(label).Text = text;
        Dispatcher.UIThread.RunJobs();
    }

    public static void Choose(this Control scope, string label, string value)
    {
        var combo = scope.Field<ComboBox>(label);
        combo.SelectedItem = combo.Items.OfType<OptionItem>().Single(o => o.Value == value);
    }

    public static CheckBox Check(this Control scope, string label) =>
        scope.GetLogicalDescendants().OfType<CheckBox>().First(c => (string?)c.Content == label);
}
