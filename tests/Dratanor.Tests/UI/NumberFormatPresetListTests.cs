/*
 * Checks that a preset entry previews a value in its preset's format, and that a custom preset
 * made from a named preset's composite format equals it and hashes alike.
 */
using System.Globalization;
using Dratanor.Data.NumberFormatting;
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
        // The invariant culture fixes the decimal separator, so the preview reads the same on any
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var entry = new NumberFormatPresetVM();
            entry.Set(new NumberFormatPreset("Percent", "0.0%"));

            // "0.0%" scales 0.256 by 100 and keeps one decimal, giving 25.6%.
            entry.UpdatePreviewValue(0.256);

            Assert.Equal("Percent", entry.Name);
            Assert.Equal("25.6%", entry.Preview);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ACustomPresetWithANamedPresetsFormatIsOneKeyWithItInAHashSet()
    {
        var named = new NumberFormatPreset("Percent", "0.0%");
        var custom = new CompositeNumberFormatPreset((CompositeNumberFormat)named.NumberFormat);

        Assert.True(custom.Equals(named));
        // The set keeps a single entry only if both hash codes match as well as Equals.
        Assert.Single(new HashSet<INumberFormatPreset> { named, custom });
    }
}
