/*
 * Record of the three upgrade flags. States rebuilds an immutable dictionary on each access, keyed
 * by the same configuration names that UpgradeConfiguration reads.
 */
using System.Collections.Immutable;

using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.Upgrades;

public sealed record UpgradeStateCollection(bool RenderSvg, bool SortFixedHeadersFooters, bool StackedBarDateAxisSupport)
{
    public ImmutableDictionary<string, bool> States => ImmutableDictionary.CreateBuilder<string, bool>().AddReturn("RenderSvg", RenderSvg)
                                                                          .AddReturn("SortFixedHeadersFooters", SortFixedHeadersFooters)
                                                                          .AddReturn("StackedBarDateAxisSupport", StackedBarDateAxisSupport)
                                                                          .ToImmutable();
}
