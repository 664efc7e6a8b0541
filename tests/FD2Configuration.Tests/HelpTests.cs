/*
 * Switches the editor through English, Spanish and French and presses Help in each, expecting the
 * status to show that language's "Ready." rather than an error.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using FD2Configuration.Core;
using Xunit;

namespace FD2Configuration.Tests;

public class HelpTests
{
    [AvaloniaFact]
    public void Help_finds_the_page_of_every_language()
    {
        // The system opener is handed the page; here it opens nothing.
        Environment.SetEnvironmentVariable("BROWSER", "true");
        var window = EditorWindow.Open();
        var languages = window.Find<ComboBox>("LanguageCombo");

        foreach (var language in new[] { "en", "es", "fr" })
        {
            languages.SelectedItem = languages.Items.OfType<OptionItem>().Single(o => o.Value == language);
            window.Click("HelpButton");
            // The translated "Ready." status shows the help page for this language was found.
            Assert.Equal(UiText.Translate("Ready.", language), window.Status());
        }
    }
}
