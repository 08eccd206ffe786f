/*
 * Immutable holder for a Gantt chart's inputs: space definition, date axis, axis visual, vectors,
 * global milestones and brackets, optional localization and a dominant font size, all set once in
 * the constructor.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Localization;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Plots
{
    public sealed class GanttPlot : IPlot<GanttPlotSpaceDefinition, GanttVector>
    {
        public GanttPlot(GanttPlotSpaceDefinition spaceDefinition, DateAxisDefinition dateAxis, GanttAxisVisual axisVisual,
            ImmutableArray<GanttVector> vectors, ImmutableArray<GanttProcessMilestone> globalMilestones,
            ImmutableArray<GanttPlotBracket> globalBrackets, Maybe<LocalizationInfo> localizationInfo, Double dominantFontSize)
        {
            SpaceDefinition = spaceDefinition;
            DateAxis = dateAxis;
            AxisVisual = axisVisual;
            Vectors = vectors;
            GlobalMilestones = globalMilestones;
            GlobalBrackets = globalBrackets;
            LocalizationInfo = localizationInfo;
            DominantFontSize = dominantFontSize;
        }

        public GanttAxisVisual AxisVisual { get; }
        public DateAxisDefinition DateAxis { get; }
        public Double DominantFontSize { get; }
        public ImmutableArray<GanttPlotBracket> GlobalBrackets { get; }
        public ImmutableArray<GanttProcessMilestone> GlobalMilestones { get; }
        public Maybe<LocalizationInfo> LocalizationInfo { get; }
        /// <summary>
        /// Always the empty key, whatever the contents.
        /// </summary>
        public Dratanor.Oak.Core.Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey => PlotDefinitionKey.Empty;
        /// <summary>
        /// CastUp reinterprets the same vectors as the wider element type without copying them.
        /// </summary>
        public ImmutableArray<IPlotVector> PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

        public GanttPlotSpaceDefinition SpaceDefinition { get; }

        public ImmutableArray<IPlotVector<GanttPlotSpaceDefinition>> SpaceVectors => ImmutableArray<IPlotVector<GanttPlotSpaceDefinition>>.CastUp(Vectors);
        public ImmutableArray<GanttVector> Vectors { get; }

        /// <summary>
        /// The explicit interface member returns the strongly typed definition.
        /// </summary>
        IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

        /// <summary>
        /// Gantt plots cannot be combined with other plots, so Merge always throws
        /// NotSupportedException.
        /// </summary>
        public IPlot Merge(IPlot plot)
        {
            throw new NotSupportedException();
        }
    }
}
