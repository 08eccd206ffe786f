/*
 * Sets label placement for every label of one series inside a single plot definition of a project.
 * As a ProjectVisitorProcess it visits each plot definition and changes only the one whose key
 * matches. That definition must carry a static style. A customization that targets the series is
 * pushed onto the style's label placement, and both the style and the definition are rebuilt. It
 * mirrors SetLabelProcess, but SeriesCustomizationTarget takes the place of a single data point.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    using Dratanor.Library.Functional;
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.Modification;

    public sealed class SetSeriesLabelsProcess : ProjectVisitorProcess
    {
        private readonly ILabelPlacement _labelPlacement;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly ValueSourceItemKey _seriesKey;

        public SetSeriesLabelsProcess(ILabelPlacement labelPlacement, PlotDefinitionKey plotDefinitionKey,
            ValueSourceItemKey seriesKey)
        {
            // Placement is null-checked; the plot definition and series keys are stored as passed.
            _labelPlacement = labelPlacement ??
                              throw new System.ArgumentNullException(nameof(labelPlacement));
            _plotDefinitionKey = plotDefinitionKey;
            _seriesKey = seriesKey;
        }

        /// <inheritdoc />
        protected override IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
        {
            // Non-matching definitions are returned untouched so that other plots keep their
            // labels.
            if (plotDefinition.Key != _plotDefinitionKey)
                return plotDefinition;

            // The new customization is pushed onto the current label placement collection, and
            // each Pipe step feeds its result into the next: first a new style, then a new plot
            // definition.
            if (plotDefinition is IStaticStylePlotDefinition staticStyle)
                return staticStyle.Style
                    .LabelPlacement
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new SeriesCustomizationTarget(_seriesKey),
                        _labelPlacement))
                    .Pipe(staticStyle.Style.WithLabelPlacement)
                    .Pipe(staticStyle.WithStyle);

            // Without a static style there is nowhere to record the customization, so the
            // definition stays as it is.
            return plotDefinition;
        }
    }
}
