/*
 * Marks an auxiliary that belongs to one plot group and spans the categories from FromIndex to
 * ToIndex. It always reports itself as filled and as part of the graphics filter domain. Its key
 * is read from the producer once, at construction.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.MigrationTypes.LegacyHelpers
{
    public sealed class LegacyStackedValueJumpSyntaxAnnotation : IAuxiliarySyntaxAnnotation
    {
        public bool IsFilled { get; } = true;
        public LegacyStackedValueJumpSyntaxAnnotation(ModifierAuxiliaryOwner producer, IPlotSyntaxAnnotation plotGroupAnnotation, int fromIndex, int toIndex)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            PlotGroupAnnotation = plotGroupAnnotation ?? throw new ArgumentNullException(nameof(plotGroupAnnotation));
            // No range or order check is made on the indexes; the harvest matches them exactly
            // against category indexes, so equal indexes are allowed.
            FromIndex = fromIndex;
            ToIndex = toIndex;
            AuxiliaryKey = producer.AuxiliaryKey;
        }
        public ModifierAuxiliaryKey AuxiliaryKey { get; }
        public FilterDomain Domain => FilterDomain.Graphics;
        public int FromIndex { get; }
        public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }
        public ISyntaxNodeProducer Producer { get; }
        public int ToIndex { get; }
    }
}
