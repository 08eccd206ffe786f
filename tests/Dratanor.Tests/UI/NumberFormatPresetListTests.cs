/*
 * Checks that a number format preset entry takes its name from the preset and formats a preview
 * value with the preset's format string. The invariant culture keeps the decimal point and percent
 * sign fixed.
 */
using System.Globalization;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Xunit;

namespace Dratanor.Tests.UI;

public class NumberFormatPresetListTests
{
    [Fact]
    public void AnEntryShowsTheSelectionsValueAsItsPresetFormatsIt()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var entry = new NumberFormatPresetVM();
            entry.Set(new NumberFormatPreset("Percent", "0.0%"));

            entry.UpdatePreviewValue(0.256);

            Assert.Equal("Percent", entry.Name);
            // "0.0%" multiplies 0.256 by 100 and keeps one decimal place, giving "25.6%".
            Assert.Equal("25.6%", entry.Preview);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
