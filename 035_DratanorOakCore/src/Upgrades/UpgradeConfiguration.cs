/*
 * Combines three configuration flags into one observable state record. Each flag's change stream
 * is mapped to a Delta that carries only that flag, and the streams are merged. Scan then folds
 * each delta into the running state, starting from a synchronous read of all three flags.
 * DistinctUntilChanged compares records by value, so only real changes are emitted. For example,
 * from a seed of (false, true, false), a RenderSvg true emits (true, true, false), and a later
 * SortFixedHeadersFooters true produces an equal record and is suppressed. Scan does not emit the
 * seed itself, so subscribers receive nothing until one of the flag streams emits.
 */
using System.Reactive.Linq;

using Dratanor.Oak.Core.Configuration;

namespace Dratanor.Oak.Core.Upgrades;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

public sealed class UpgradeConfiguration : IUpgradeConfiguration
{
    public UpgradeConfiguration(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Each access builds a new pipeline, and the seed is read from configuration at that moment.
    /// </summary>
    public IObservable<UpgradeStateCollection> UpgradeState => _configuration.IsEnabledObservable("RenderSvg").Select(x => new Delta(x, null, null))
                                                                              .Merge(_configuration.IsEnabledObservable("SortFixedHeadersFooters").Select(x => new Delta(null, x, null)))
                                                                              .Merge(_configuration.IsEnabledObservable("StackedBarDateAxisSupport").Select(x => new Delta(null, null, x)))
                                                                              .Scan(GetCurrentConfiguration(),
                                                                                    (state, delta) =>
                                                                                    {
                                                                                        // Each Delta sets exactly one field, so exactly one
                                                                                        // branch applies. The final return of the unchanged
                                                                                        // state covers only an all-null delta.
                                                                                        if (delta.RenderSvg.HasValue)
                                                                                        {
                                                                                            return state with { RenderSvg = delta.RenderSvg.Value };
                                                                                        }
                                                                                        if (delta.SortFixedHeadersFooters.HasValue)
                                                                                        {
                                                                                            return state with { SortFixedHeadersFooters = delta.SortFixedHeadersFooters.Value };
                                                                                        }
                                                                                        if (delta.StackedBarDateAxisSupport.HasValue)
                                                                                        {
                                                                                            return state with { StackedBarDateAxisSupport = delta.StackedBarDateAxisSupport.Value };
                                                                                        }
                                                                                        return state;
                                                                                    })
                                                                              .DistinctUntilChanged();

    private UpgradeStateCollection GetCurrentConfiguration()
    {
        return new(_configuration.IsEnabled("RenderSvg"), _configuration.IsEnabled("SortFixedHeadersFooters"), _configuration.IsEnabled("StackedBarDateAxisSupport"));
    }

    /// <summary>
    /// Null means this delta carries no news for that flag.
    /// </summary>
    private sealed record Delta(bool? RenderSvg, bool? SortFixedHeadersFooters, bool? StackedBarDateAxisSupport);

    private readonly IConfiguration _configuration;
}
