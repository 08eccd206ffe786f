/*
 * Checks that a table made by the table template factory takes its language from the host
 * presentation's default language id, while its locale stays the configured default culture.
 * NewTable wires the factory with pass-through fakes, so only the language provider over the
 * window can change the result. It reads the locale and language back as a record compared by
 * value.
 */
using System.Globalization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Tests.PowerPoint;
using Xunit;
using MSO = Microsoft.Office.Core;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// The language a new table takes from the window's presentation, through the table template factory and the
/// presentation language provider the window's scope registers.
/// </summary>
public sealed class PresentationLanguageTests
{
    /// <summary>
    /// The factory's other collaborators are fakes that change nothing, so any difference between
    /// the two results comes from the window's presentation.
    /// </summary>
    private static LocalizationInfoOf NewTable(HostWindow window)
    {
        var upgrader = new PageObjectUpgrader(new TableObjectUpgrading(), new ChartObjectUpgrading(), new GanttObjectUpgrading(),
            new ChartLegendObjectUpgrading(), new AgendaChapterObjectUpgrading(), new AgendaTableOfContentObjectUpgrading());
        // The preferences fake returns its table unchanged, and the configuration's default
        // culture is en-US, the locale both assertions expect.
        var factory = new TableObjectTemplateFactory(
            FakeHost.Create<IVisualGridPreferencesApplicator>(("ApplyCustomPreferences", (Func<TableObject, TableObject>)(x => x))), upgrader,
            FakeHost.Create<IRuntimeConfiguration>(("DefaultCulture", CultureInfo.GetCultureInfo("en-US"))),
            new PresentationLanguageProvider(window.Window));
        // The cloner returns its input, so cloning cannot alter the localization the factory
        // chose.
        var cloner = FakeHost.Create<IUniqueCloner<IPageObject>>(("CloneWithKeyMap", (Func<IPageObject, KeyMap, IPageObject>)((x, _) => x)));
        var table = factory.Create(null).GetUniqueClone(cloner);
        return new LocalizationInfoOf(table.LocalizationInfo.Locale, table.LocalizationInfo.Language);
    }

    /// <summary>
    /// A record, so Assert.Equal compares locale and language by value, not by reference.
    /// </summary>
    private sealed record LocalizationInfoOf(string Locale, string Language);

    [Fact]
    public void A_new_table_is_in_the_language_of_the_presentation_and_keeps_its_culture_where_the_presentation_names_none()
    {
        var window = new HostWindow();
        // With this nonzero id on the presentation, the test expects the language nb-NO while the
        // locale stays en-US.
        FakeHost.Of(window.Deck.Host).Members["DefaultLanguageID"] = (MSO.MsoLanguageID)1044;
        Assert.Equal(new LocalizationInfoOf("en-US", "nb-NO"), NewTable(window));

        // An id of zero names no language, so the language falls back to the default culture as
        // well.
        FakeHost.Of(window.Deck.Host).Members["DefaultLanguageID"] = (MSO.MsoLanguageID)0;
        Assert.Equal(new LocalizationInfoOf("en-US", "en-US"), NewTable(window));
    }
}
