namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Upgrades;

/// <summary>
/// Holds only injected dependencies and exposes no members of its own here.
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

    /// <summary>
    /// Dependencies are taken as given and not checked for null, so a missing registration surfaces
    /// only when a field is first used.
    /// </summary>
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
}
