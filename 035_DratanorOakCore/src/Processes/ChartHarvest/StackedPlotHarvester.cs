/*
 * Builds the result of one stacked plot definition from category nodes that are fed to it one at a
 * time. Each AddNode call turns a harvest result into a stacked category with negative and
 * positive total labels. It adds that category to the vector bucket and the definition builder,
 * and passes it to each auxiliary annotation under the node. ToResult is called after all nodes
 * have been added; it finishes the definition first and then derives the auxiliary results from
 * it.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public class StackedPlotHarvester : IPlotBuilder
    {
        #region Constructors

        internal StackedPlotHarvester(StackedPlotSyntaxAnnotation plotGroup, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _plotGroup = plotGroup;
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
            _properties = properties;
            var key = plotGroup.Owner.PlotDefinitionKey;
            _builder = StackedPlotDefinitionResult.CreateBuilder(key);
            // A single auxiliary harvester keeps its state across every AddNode call until
            // ToResult reads it.
            _auxiliaryHarvester = new AuxiliaryHarvester(structureKeyIndexMap, textFlowSyntaxRenderer, properties);
        }

        #endregion Constructors

        #region Fields

        private readonly AuxiliaryHarvester _auxiliaryHarvester;
        private readonly IPlotDefinitionResultBuilder _builder;
        private readonly StackedPlotSyntaxAnnotation _plotGroup;
        private readonly ISyntaxPackageResult _properties;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        #endregion Fields

        #region Properties

        public IPlotSyntaxAnnotation PlotGroup => _plotGroup;

        #endregion Properties

        #region Methods

        void IPlotBuilder.AddNode(PlotVectorBucket plotVectorBucket, ChartHarvestInternalResult r)
        {
            // A node without series adds nothing: no z-order, no category, no builder entry and no
            // auxiliary input.
            if (r.Series.Length == 0)
            {
                return;
            }

            {
                var zOrder = _properties.ResolveValue<int, ZOrderProperty>(r.PlotGroupPath);
                plotVectorBucket.SetZOrder(zOrder);
            }

            var current = r.PlotGroupPath.Current;
            // The points are materialized because they are enumerated several times below.
            var dataPoints = ChartHarvester.CreateDataPoints(r, _plotGroup, _textFlowSyntaxRenderer, _properties).ToArray();
            var minimumPath = r.PlotGroupPath.GetDirectDescendents<TotalLabelSyntaxAnnotation>().Where(a => a.Annotation.DataPointer == SpecialDataPointer.MinimumValue).MaybeFirst();
            var maximumPath = r.PlotGroupPath.GetDirectDescendents<TotalLabelSyntaxAnnotation>().Where(a => a.Annotation.DataPointer == SpecialDataPointer.MaximumValue).MaybeFirst();
            // Negative and positive values are summed separately and missing points are skipped,
            // so values 5, -2, 3, null and -1 give -3 and 8.
            var minimumValue = dataPoints.Where(x => x.DataPoint.HasValue && x.DataPoint.Value < 0).Sum(x => (double)x.DataPoint);
            var maximumValue = dataPoints.Where(x => x.DataPoint.HasValue && x.DataPoint.Value > 0).Sum(x => (double)x.DataPoint);
            // A total label is created only when a matching TotalLabelSyntaxAnnotation child
            // exists and the sum lies on its side of zero; otherwise the label is empty.
            var minimumLabel = minimumValue.LessThan(0) && minimumPath.HasValue ? ChartHarvester.CreateTotalLabel(minimumValue, minimumPath.Value, current.Annotation.Producer, _textFlowSyntaxRenderer, _properties) : Maybe<ChartLabel>.Empty;
            var maximumLabel = maximumValue.GreaterThan(0) && maximumPath.HasValue ? ChartHarvester.CreateTotalLabel(maximumValue, maximumPath.Value, current.Annotation.Producer, _textFlowSyntaxRenderer, _properties) : Maybe<ChartLabel>.Empty;
            var margin = _properties.ResolveValue<Thickness, MarginProperty>(r.PlotGroupPath);
            var resultInternal = new CategoryStackedInternalResult(r.PlotGroupPath, r.StructureDimensionKey, r.VectorIndex, r.CategoryIndex, dataPoints, margin, minimumLabel, maximumLabel);

            // Each direct auxiliary child receives the internal result built above for this node.
            foreach (var path in r.PlotGroupPath.GetDirectDescendents<IAuxiliarySyntaxAnnotation>())
            {
                var annotation = path.Current.Annotation as IAuxiliarySyntaxAnnotation;
                _auxiliaryHarvester.Add(path, annotation, resultInternal);
            }
            var category = resultInternal.ToCategory();

            plotVectorBucket.Add(category);
            // The builder also records the series index and key that each data point belongs to.
            _builder.Add(category, resultInternal.CategoryKey, resultInternal.DataPoints.Select(x => (x.SeriesIndex, x.SeriesKey)));
        }

        PlotBuilderResult IPlotBuilder.ToResult()
        {
            // The definition is built first because the auxiliary results are derived from it.
            var plotDefinitionResult = _builder.ToResult();
            var auxiliaryResults = _auxiliaryHarvester.ToResults(plotDefinitionResult);
            return new PlotBuilderResult(plotDefinitionResult, auxiliaryResults);
        }
        #endregion Methods
    }
}
