/*
 * Builds the starting template for a new Gantt chart object. Create assembles localization from
 * the configured default culture and the document language, a date axis anchored on today's local
 * date, a structure holding only the description and plot columns, and a style carrying the
 * preferred font size. It then passes the finished object through the page-object upgrader before
 * wrapping it as a template. Each call reads the clock and preferences afresh, so two calls can
 * yield different templates.
 */
namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Upgrades;
using System.Collections.Immutable;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

/// <summary>
/// Makes new Gantt charts.
/// </summary>
public sealed class GanttObjectTemplateFactory : IGanttObjectTemplateFactory {
    #region Fields

    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly ILanguageProvider _languageProvider;
    private readonly IPageObjectUpgrader _pageObjectUpgrader;
    private readonly IGanttPreferenceConfiguration _preferences;
    private readonly IRuntimeConfiguration _runtimeConfiguration;

    #endregion

    #region Constructors

    public GanttObjectTemplateFactory(
        IDateTimeProvider dateTimeProvider,
        IRuntimeConfiguration runtimeConfiguration,
        IGanttPreferenceConfiguration preferences,
        IPageObjectUpgrader pageObjectUpgrader,
        ILanguageProvider languageProvider) {
        _dateTimeProvider = dateTimeProvider;
        _runtimeConfiguration = runtimeConfiguration;
        _pageObjectUpgrader = pageObjectUpgrader;
        _languageProvider = languageProvider;
        _preferences = preferences;
    }

    #endregion

    #region Methods

    /// <summary>
    /// An empty Gantt chart: the description and plot columns, no activities, milestones or
    /// brackets, a date axis that fits its content from today on, showing months and years, in
    /// the user's Gantt font size where one is set.
    /// </summary>
    public ITemplate<IPageObject> Create(IColorSchemePointer colorScheme) {
        // A document language, when the provider returns one, replaces the language taken from the
        // default culture; null keeps the culture's own.
        var localization = LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture);
        var language = _languageProvider.GetDocumentLanguage();
        if (language != null) {
            localization = localization.WithLanguage(language);
        }

        // Date drops the time of day, so both axis bounds start at local midnight; because Now
        // rather than UtcNow is used, the day follows the machine's time zone.
        var today = _dateTimeProvider.Now.Date;
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var shown = new DateAxisGranularityLevel(Show: true, Separator: false, Shade: false);
        // Both bounds start at today in Automatic mode; the five granularity levels are passed by
        // position, and only the third and fifth use the shown level.
        var dateAxis = new DateAxisSettings(
            ModableValue.Create(today, AxisValueMode.Automatic),
            ModableValue.Create(today, AxisValueMode.Automatic),
            new DateAxisGranularity(hidden, hidden, shown, hidden, shown, AutomaticSeparators: true, AutomaticShades: true),
            ShadeWeekends: false,
            ShowWeekends: true);
        var structure = new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreatePlotColumn()),
            ImmutableList<GanttSwimlane>.Empty,
            ImmutableList<GanttMilestone>.Empty,
            ImmutableList<GanttBracket>.Empty,
            dateAxis);

        var style = StaticGanttObjectStyle.Empty;
        // Without a preferred size the style stays empty; with one, the size is pushed onto a
        // target covering all text.
        if (_preferences.GanttFontSize is double fontSize) {
            style = style.PushFontSize(new AllTextCustomizationTarget(), new ActualFontSizeValue(fontSize));
        }

        var ganttObject = GanttObject.Create(PageObjectKey.Empty, structure, localization, colorScheme, style);
        // Upgrading runs on the fully built object, so the template wraps whatever the upgrader
        // returns.
        return Template.From(_pageObjectUpgrader.Upgrade(ganttObject));
    }

    #endregion
}
