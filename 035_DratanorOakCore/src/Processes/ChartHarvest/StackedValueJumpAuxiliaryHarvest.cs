/*
 * Computes the difference between a number shown at two annotated categories of a stacked chart,
 * with one value for each vector dimension entry, and turns it into a value jump auxiliary. Add is
 * called once per category node and keeps the data value of the auxiliary node for the from or to
 * category under the entry's VectorDimensionIndex. ToResults is called after all Add calls; it
 * subtracts the two values through Calculate and builds a StackedValueJumpAuxiliary whose label
 * and style come from the from node.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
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
using Dratanor.Oak.Core.SyntaxStructure.Annotations;


namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class StackedValueJumpAuxiliaryHarvest : IAuxiliaryHarvest
    {
        #region Helpers

        /// <summary>
        /// Endpoints for one vector dimension entry; the contents are the raw data values of the
        /// auxiliary nodes and may be empty.
        /// </summary>
        private class Helper
        {
            public ISyntaxNodePath FromAuxiliaryNodePath { get; set; }

            public Maybe<ITextContent> FromContent { get; set; }

            public ISyntaxNodePath ToAuxiliaryNodePath { get; set; }

            public Maybe<ITextContent> ToContent { get; set; }
        }

        #endregion Helpers

        #region Fields

        private readonly StackedValueJumpAuxiliaryAnnotation _annotation;
        private readonly StructureDimensionKey _fromCategoryKey;

        private readonly ISyntaxPackageResult _properties;
        private readonly StructureKeyIndexMap _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
        private readonly StructureDimensionKey _toCategoryKey;
        /// <summary>
        /// Maps each VectorDimensionIndex to its endpoints; an entry is created on the first Add
        /// for that index, even when the category is unrelated.
        /// </summary>
        private Dictionary<int, Helper> _cache = new Dictionary<int, Helper>();

        #endregion Fields

        #region Constructors

        public StackedValueJumpAuxiliaryHarvest(StackedValueJumpAuxiliaryAnnotation stackedValueJumpSyntaxAnnotation, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _annotation = stackedValueJumpSyntaxAnnotation ?? throw new ArgumentNullException(nameof(stackedValueJumpSyntaxAnnotation));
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
        /// Unlike StackedCagrAuxiliaryHarvest, this reads the value stored on the auxiliary node
        /// itself rather than summing the category's data points. Repeated calls for the same index
        /// and key overwrite earlier values.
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
                helper.FromContent = _properties.GetDataValue(auxiliarySyntaxNodePath);
            }
            if (categoryResult.CategoryKey == _toCategoryKey)
            {
                helper.ToAuxiliaryNodePath = auxiliarySyntaxNodePath;
                helper.ToContent = _properties.GetDataValue(auxiliarySyntaxNodePath);
            }
        }

        /// <summary>
        /// Returns a text run reading NaN when either side is missing or is not a NumberRun, so a
        /// label can still be built. Otherwise the result is to minus from, kept in the from
        /// value's number format and text style; from 120 and to 150 give 30, formatted like 120.
        /// </summary>
        ITextContent Calculate(Maybe<ITextContent> fromContent, Maybe<ITextContent> toContent)
        {
            if (!(fromContent.HasValue && fromContent.Value is NumberRun fromNumberRun))
            {
                return new TextRun("NaN", TextStyle.Empty);
            }
            if (!(toContent.HasValue && toContent.Value is NumberRun toNumberRun))
            {
                return new TextRun("NaN", TextStyle.Empty);
            }

            var jumpValue = toNumberRun.Number.Value - fromNumberRun.Number.Value;
            ICompositeNumberFormat format = fromNumberRun.Number.CompositeFormat;
            var textStyle = fromNumberRun.TextStyle;
            return new NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(jumpValue, format), textStyle);
        }

        /// <summary>
        /// Runs lazily as an iterator; if either annotated category is absent from the structure
        /// map, it yields nothing.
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
                // Entries missing either end are skipped, so a jump appears only when both
                // categories were seen for the same vector dimension index.
                if (helper.FromAuxiliaryNodePath != null && helper.ToAuxiliaryNodePath != null)
                {
                    var value = Calculate(helper.FromContent, helper.ToContent);

                    // The label comes from the first AuxiliaryLabelAnnotation under the from node
                    // and stays empty when there is none.
                    var label = helper.FromAuxiliaryNodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().MaybeFirst().PipeMaybe(x => ChartLabelFactory.CreateValueJumpLabel(x, value, _textFlowSyntaxRenderer.AsRenderer(), _properties));

                    var identifier = new SyntaxNodeIdentifier(_annotation.Producer, helper.FromAuxiliaryNodePath);
                    var zOrder = _properties.ResolveValue<int, ZOrderProperty>(helper.FromAuxiliaryNodePath);
                    var fill = _properties.ResolveValue<System.Windows.Media.Color, FillProperty>(helper.FromAuxiliaryNodePath);
                    var lineThickness = _properties.ResolveValue<double, LineThicknessProperty>(helper.FromAuxiliaryNodePath);
                    // The drawn span uses the category indices from the structure map, while
                    // identity, z-order, fill and thickness come from the from node.
                    var auxiliary = new StackedValueJumpAuxiliary(identifier, label, zOrder, fromCategoryIndex, toCategoryIndex, fill, lineThickness);
                    yield return new AuxiliaryInternalResult(_annotation.PlotGroupAnnotation, index, auxiliary);
                }
            }
        }

        #endregion Methods
    }
}
