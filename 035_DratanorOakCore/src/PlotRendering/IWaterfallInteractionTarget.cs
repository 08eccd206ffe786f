/*
 * A waterfall interaction target keyed by category. It supports equality and ordering, and has a
 * separate IsSameAs comparison.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IWaterfallInteractionTarget : IEquatable<IWaterfallInteractionTarget>,
        IComparable<IWaterfallInteractionTarget>
{
    StructureDimensionKey CategoryKey { get; }

    bool IsSameAs(IWaterfallInteractionTarget other);
}
