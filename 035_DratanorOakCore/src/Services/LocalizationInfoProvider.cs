/*
 * Keeps the latest quick-access cultures and default culture pushed by the configuration source,
 * and on each request turns them into display entries with the default one flagged. Both
 * subscriptions are combined so that Dispose ends them together.
 */
using System;
using System.Globalization;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Oak.Core.Services;

public sealed class LocalizationInfoProvider : ILocalizationInfoProvider, IDisposable
{
    private readonly IDisposable _subscription;
    private ImmutableArray<CultureInfo> _cultureInfos;
    private CultureInfo _defaultCultureInfo = CultureInfo.CurrentCulture;

    public LocalizationInfoProvider(IRuntimeConfigurationSource settingsSource)
    {
        _subscription = StableCompositeDisposable.Create(
            settingsSource.QuickAccessCulturesObservable().Subscribe(x => _cultureInfos = x),
            settingsSource.DefaultCultureObservable().Subscribe(x => _defaultCultureInfo = x));
    }

    /// <summary>
    /// Appends the given culture only when it is absent, so it appears exactly once; for example,
    /// quick access [en-US, de-DE] with default fr-FR yields [en-US, de-DE, fr-FR].
    /// </summary>
    private ImmutableArray<CultureInfo> GetDefaultCultures(CultureInfo cultureInfo)
    {
        return _cultureInfos.Contains(cultureInfo) ? _cultureInfos : _cultureInfos.Add(cultureInfo);
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }

    public ImmutableArray<ApplicationLocalizationInfo> GetLocalizationInfos()
    {
        // The default flag compares culture names, not object references.
        var localizationInfos = GetDefaultCultures(_defaultCultureInfo)
                .Select(culture => new ApplicationLocalizationInfo(culture.DisplayName, LocalizationInfo.FromCulture(culture), culture.Name == _defaultCultureInfo.Name));

        return [.. localizationInfos];
    }
}
