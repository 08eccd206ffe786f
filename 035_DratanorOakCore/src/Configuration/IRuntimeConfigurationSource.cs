/*
 * Writable side of runtime configuration, with setters, a Changes stream and GetSwitch, which
 * returns a plain bool unlike the nullable inherited IsEnabled.
 */
using System.Collections.Immutable;
using System.Globalization;

namespace Dratanor.Oak.Core.Configuration;

public interface IRuntimeConfigurationSource : IRuntimeConfiguration
{
    IObservable<RuntimeSwitchState> Changes { get; }
    bool GetSwitch(string key);

    void SetDefaultLocale(CultureInfo cultureInfo);


    void SetLogoSources(ImmutableArray<ILogoSourceDefinition> sources);
    void SetQuickAccessCultures(ImmutableArray<CultureInfo> cultures);
    void SetSwitch(string key, bool value);
}
