using System.Collections.Immutable;
using System.Globalization;
using System.Reactive.Linq;
using Dratanor.Library;

namespace Dratanor.Oak.Core.Configuration;

public interface IRuntimeConfiguration
{
    /// <summary>
    /// The current culture; DefaultCultureObservable emits it again whenever it changes.
    /// </summary>
    public CultureInfo DefaultCulture { get; }
    IObservable<CultureInfo> DefaultCultureObservable();

    /// <summary>
    /// Returns the enabled flag, or null when it is not set.
    /// </summary>
    bool? IsEnabled(string flag);

    /// <summary>
    /// Emits null while the flag is not set, in the same way as IsEnabled.
    /// </summary>
    IObservable<bool?> IsEnabledObservable(string key);


    IObservable<ImmutableArray<ILogoSourceDefinition>> LogoSourceObservable();

    IObservable<ImmutableArray<CultureInfo>> QuickAccessCulturesObservable();
}
