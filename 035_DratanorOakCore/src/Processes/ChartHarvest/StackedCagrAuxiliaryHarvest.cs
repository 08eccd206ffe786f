/*
 * Computes a compound growth rate between two annotated categories of a stacked chart, with one
 * rate for each vector dimension entry. Add is called once per category node and records the
 * stacked total and position of the from or to category under the entry's VectorDimensionIndex.
 * ToResults is called after all Add calls and turns each entry with both ends recorded into a
 * StackedCagrAuxiliary with a label and style.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class StackedCagrAuxiliaryHarvest : IAuxiliaryHarvest
    {
        #region Helpers

        /// <summary>
        /// Endpoint data gathered for one vector dimension entry; a path stays null until Add has
        /// seen the matching category.
        /// </summary>
        private class Helper
        {
            public ISyntaxNodePath FromAuxiliaryNodePath { get; set; }

            public int FromCategoryIndex { get; set; }

            public double FromValue { get; set; }

            public ISyntaxNodePath ToAuxiliaryNodePath { get; set; }

            public int ToCategoryIndex { get; set; }

            public double ToValue { get; set; }
        }

        #endregion Helpers

        #region Fields

        private readonly CagrAuxiliaryAnnotation _annotation;
        private readonly StructureDimensionKey _fromCategoryKey;

        private readonly ISyntaxPackageResult _properties;
        private readonly StructureKeyIndexMap _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
        private readonly StructureDimensionKey _toCategoryKey;
        /// <summary>
        /// Maps each VectorDimensionIndex to its endpoints; an entry is created the first time its
        /// index is seen and is never removed.
        /// </summary>
        private Dictionary<int, Helper> _cache = new Dictionary<int, Helper>();

        #endregion Fields

        #region Constructors

        public StackedCagrAuxiliaryHarvest(CagrAuxiliaryAnnotation cagrSyntaxAnnotation, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _annotation = cagrSyntaxAnnotation ?? throw new ArgumentNullException(nameof(cagrSyntaxAnnotation));
            _structureKeyIndexMap = structureKeyIndexMap ?? throw new ArgumentNullException(nameof(structureKeyIndexMap));
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
            _properties = properties ?? throw new ArgumentNullException(nameof(properties));
            _fromCategoryKey = _annotation.FromCategory;
            _toCategoryKey = _annotation.ToCategory;
        }

        #endregion Constructors

        #region Properties

        public IAuxiliarySyntaxAnnotation Annotation => _annotation;

        #endregion Properties

        #region Methods

        /// <summary>
        /// A category whose key matches neither end still creates an empty entry, which ToResults
        /// skips. A repeated call for the same index and key overwrites the earlier values, and if
        /// both keys are equal one call fills both ends.
        /// </summary>
        void IAuxiliaryHarvest.Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult)
        {
            var index = categoryResult.VectorDimensionIndex;
            if (!_cache.TryGetValue(index, out var helper))
            {
                helper = new Helper();
                _cache.Add(index, helper);
            }
            if (categoryResult.CategoryKey == _fromCategoryKey)
            {
                helper.FromAuxiliaryNodePath = auxiliarySyntaxNodePath;
                // The stacked total is the sum of every series value in the category, with missing
                // values counted as zero, so values 40, null and 60 give 100.
                helper.FromValue = categoryResult.DataPoints.Sum(x => x.DataPoint.GetValueOrDefault());
                helper.FromCategoryIndex = categoryResult.CategoryIndex;
            }
            if (categoryResult.CategoryKey == _toCategoryKey)
            {
                helper.ToAuxiliaryNodePath = auxiliarySyntaxNodePath;
                helper.ToValue = categoryResult.DataPoints.Sum(x => x.DataPoint.GetValueOrDefault());
                helper.ToCategoryIndex = categoryResult.CategoryIndex;
            }
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is computed until the caller enumerates it. If
        /// either annotated category is missing from the structure map, no results are produced.
        /// </summary>
        IEnumerable<AuxiliaryInternalResult> IAuxiliaryHarvest.ToResults(IPlotDefinitionResult plotDefinitionResult)
        {
            if (!_structureKeyIndexMap.TryGetByKey(_annotation.FromCategory, out var fromCategoryIndex))
            {
                yield break;
            }
            if (!_structureKeyIndexMap.TryGetByKey(_annotation.ToCategory, out var toCategoryIndex))
            {
                yield break;
            }
            foreach (var kvp in _cache)
            {
                var index = kvp.Key;
                var helper = kvp.Value;
                if (helper.FromAuxiliaryNodePath != null && helper.ToAuxiliaryNodePath != null)
                {
                    // Division is done in double arithmetic, so a from total of zero gives
                    // infinity or NaN instead of throwing.
                    var fraction = helper.ToValue / helper.FromValue;

                    // The period count is the distance between the recorded category indices, not
                    // the map indices used for drawing. For example, from 100 at index 0 and to
                    // 121 at index 2 give fraction 1.21, exponent 0.5 and a rate of 0.1.
                    var exponent = 1.0 / Math.Abs(helper.ToCategoryIndex - helper.FromCategoryIndex);
                    var cagr = Math.Pow(fraction, exponent) - 1.0;

                    // The label is built from the first AuxiliaryLabelAnnotation under the from
                    // node; if there is none, the label stays empty.
                    var label = helper.FromAuxiliaryNodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>()
                        .MaybeFirst().PipeMaybe(x => ChartLabelFactory.CreateCagrLabel(x, cagr, _textFlowSyntaxRenderer.AsRenderer(), _properties));

                    // Identity, z-order, fill and line thickness all come from the from node,
                    // while the drawn span uses the indices looked up in the structure map.
                    var identifier = new SyntaxNodeIdentifier(_annotation.Producer, helper.FromAuxiliaryNodePath);
                    var zOrder = _properties.ResolveValue<int, ZOrderProperty>(helper.FromAuxiliaryNodePath);
                    var fill = _properties.ResolveValue<System.Windows.Media.Color, FillProperty>(helper.FromAuxiliaryNodePath);
                    var lineThickness = _properties.ResolveValue<double, LineThicknessProperty>(helper.FromAuxiliaryNodePath);
                    var auxiliary = new StackedCagrAuxiliary(identifier, label, zOrder, fromCategoryIndex, toCategoryIndex, fill, lineThickness);
                    yield return new AuxiliaryInternalResult(_annotation.PlotGroupAnnotation, index, auxiliary);
                }
            }
        }

        #endregion Methods
    }
}
