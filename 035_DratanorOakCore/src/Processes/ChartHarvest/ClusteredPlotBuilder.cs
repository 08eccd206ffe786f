/*
 * Collects the categories of one clustered plot group into a plot definition and its auxiliary
 * results. Each AddNode call takes one harvested category and skips it if it has no series.
 * Otherwise it builds the category's data points through ChartHarvester, passes the category to
 * each auxiliary child of the plot group, and then adds it to the vector bucket and to the
 * definition builder. ToResult belongs after all AddNode calls, because it finishes the definition
 * first and then gives that finished definition to the auxiliary harvester.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public class ClusteredPlotBuilder : IPlotBuilder
    {
        #region Fields

        /// <summary>
        /// Gathers auxiliary annotations across all added categories; its results are read only in
        /// ToResult.
        /// </summary>
        private readonly AuxiliaryHarvester _auxiliaryHarvester;

        /// <summary>
        /// Definition builder keyed by the plot definition key of the plot group's owner.
        /// </summary>
        private readonly IPlotDefinitionResultBuilder _builder;

        private readonly IPlotSyntaxAnnotation _plotGroup;

        private readonly ISyntaxPackageResult _properties;

        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        #endregion

        #region Constructors

        /// <summary>
        /// plotGroup must be non-null because its Owner is read here; the other arguments are
        /// stored without checks.
        /// </summary>
        internal ClusteredPlotBuilder(IPlotSyntaxAnnotation plotGroup, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _plotGroup = plotGroup;
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
            _properties = properties;

            PlotDefinitionKey plotDefinitionKey = plotGroup.Owner.PlotDefinitionKey;

            _builder = ClusteredPlotDefinitionResult.CreateBuilder(plotDefinitionKey);
            _auxiliaryHarvester = new AuxiliaryHarvester(structureKeyIndexMap, textFlowSyntaxRenderer, properties);
        }

        #endregion

        #region Properties

        public IPlotSyntaxAnnotation PlotGroup => _plotGroup;

        #endregion

        #region Functions

        void IPlotBuilder.AddNode(PlotVectorBucket plotVectorBucket, ChartHarvestInternalResult r)
        {
            // A category without series adds nothing: no z-order change, no bucket or definition
            // entry and no auxiliary input.
            if (r.Series.Length == 0)
            {
                return;
            }

            // The bucket's z-order is set once for each non-empty category, from that category's
            // plot group path.
            int zOrder = _properties.ResolveValue<int, ZOrderProperty>(r.PlotGroupPath);

            plotVectorBucket.SetZOrder(zOrder);

            var dataPoints = ChartHarvester.CreateDataPoints(r, _plotGroup, _textFlowSyntaxRenderer, _properties);

            var margin = _properties.ResolveValue<Dratanor.Elements.Primitives.Thickness, MarginProperty>(r.PlotGroupPath);

            var category = new CategoryInternalResult(r.PlotGroupPath, r.StructureDimensionKey, r.VectorIndex, r.CategoryIndex, dataPoints, margin);

            // Each auxiliary child of the plot group path receives the same category result before
            // that category is converted and added.
            foreach (var auxiliarySyntaxNodePath in r.PlotGroupPath.GetDirectDescendents<IAuxiliarySyntaxAnnotation>())
            {
                var auxiliarySyntaxAnnotation = auxiliarySyntaxNodePath.Current.Annotation as IAuxiliarySyntaxAnnotation;

                _auxiliaryHarvester.Add(auxiliarySyntaxNodePath, auxiliarySyntaxAnnotation, category);
            }

            var plotCategory = category.ToCategory();

            plotVectorBucket.Add(plotCategory);

            // The definition records the category key together with the series index and key of
            // each data point.
            _builder.Add(plotCategory, category.CategoryKey, category.DataPoints.Select(x => (x.SeriesIndex, x.SeriesKey)));
        }

        PlotBuilderResult IPlotBuilder.ToResult()
        {
            // The definition is built before the auxiliaries because they resolve indexes against
            // it.
            IPlotDefinitionResult result = _builder.ToResult();
            ImmutableArray<AuxiliaryInternalResult> auxiliarys = this._auxiliaryHarvester.ToResults(result);

            return new PlotBuilderResult(result, auxiliarys);
        }

        #endregion
    }
}
