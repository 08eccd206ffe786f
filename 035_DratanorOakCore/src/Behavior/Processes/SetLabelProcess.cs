/*
 * Sets the label placement of a single data point, given by a series key and a category key,
 * inside one plot definition of a project. As a ProjectVisitorProcess it is shown each plot
 * definition in turn. Definitions with another key, and definitions without a static style, are
 * returned as they are. For the matching definition, a static customization for that data point is
 * pushed onto the style's label placement customizations, and the style and definition are rebuilt
 * around the result.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    using Dratanor.Library.Functional;
    using Dratanor.Foundation;
    using Dratanor.Oak.Core.Modification;

    /// <summary>
    /// Holds the target plot definition key, the data point's series and category keys, and the
    /// placement to apply.
    /// </summary>
    public sealed class SetLabelProcess : ProjectVisitorProcess
    {
        private readonly StructureDimensionKey _categoryKey;
        private readonly ILabelPlacement _labelPlacement;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly ValueSourceItemKey _seriesKey;

        public SetLabelProcess(ILabelPlacement labelPlacement, PlotDefinitionKey plotDefinitionKey,
            ValueSourceItemKey seriesKey, StructureDimensionKey categoryKey)
        {
            // Only the placement is null-checked. The keys are stored as given.
            _labelPlacement = labelPlacement ??
                              throw new System.ArgumentNullException(nameof(labelPlacement));
            _plotDefinitionKey = plotDefinitionKey;
            _seriesKey = seriesKey;
            _categoryKey = categoryKey;
        }

        protected override IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
        {
            // Definitions other than the target pass through, so the visitor changes at most the
            // definitions carrying this key.
            if (plotDefinition.Key != _plotDefinitionKey)
                return plotDefinition;

            // Push adds the new customization to the existing label placement collection. Each
            // Pipe passes its result to the next call, so the new collection first becomes a new
            // style and then a new plot definition.
            if (plotDefinition is IStaticStylePlotDefinition staticStyle)
                return staticStyle.Style
                    .LabelPlacement
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new DataPointCustomizationTarget(_seriesKey, _categoryKey),
                        _labelPlacement))
                    .Pipe(staticStyle.Style.WithLabelPlacement)
                    .Pipe(staticStyle.WithStyle);

            // Definitions that are not IStaticStylePlotDefinition have no static style to extend
            // and are left unchanged.
            return plotDefinition;
        }
    }
}
