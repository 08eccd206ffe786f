/*
 * An immutable auxiliary syntax annotation that stores a producer, an auxiliary key, two
 * interaction targets, a chart direction and a placement. Because it carries an auxiliary key,
 * AuxiliarySelector can match nodes annotated with it.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LevelDifferenceAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
    {
        /// <summary>
        /// Only the producer is checked for null. The key, both targets, the chart direction and
        /// the placement are stored as given, so the targets and the placement may be null.
        /// </summary>
        public LevelDifferenceAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey,
            IInteractionTarget from, IInteractionTarget to, ChartDirection chartDirection,
            ILevelDifferencePlacement placement)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            AuxiliaryKey = auxiliaryKey;
            From = from;
            To = to;
            ChartDirection = chartDirection;
            Placement = placement;
        }

        public ModifierAuxiliaryKey AuxiliaryKey { get; }

        public ChartDirection ChartDirection { get; }

        /// <summary>
        /// The domain is fixed and combines the Graphics and Text flags, whatever the constructor
        /// receives.
        /// </summary>
        public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

        public IInteractionTarget From { get; }

        public ILevelDifferencePlacement Placement { get; }

        public ISyntaxNodeProducer Producer { get; }

        public IInteractionTarget To { get; }

        /// <summary>
        /// The value is always true, because it is set by an initializer and has no setter or
        /// constructor argument.
        /// </summary>
        public bool IsFilled { get; } = true;
    }
}
