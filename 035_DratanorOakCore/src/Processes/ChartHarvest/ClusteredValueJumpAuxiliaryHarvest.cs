/*
 * Computes value-jump auxiliaries for clustered charts: the difference between one series value in
 * a from-category and one in a to-category. Add is called once for each harvested category and
 * records, by vector dimension index, the auxiliary node path and the series node path found for
 * the configured from and to keys. ToResults runs after all categories have been added. It
 * resolves the category and series indexes and, for each dimension that has both endpoints,
 * computes to minus from. It then builds a ClusteredValueJumpAuxiliary whose label, z-order, fill
 * and line thickness all come from the from-side auxiliary path.
 */
using System;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Color = System.Windows.Media.Color;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class ClusteredValueJumpAuxiliaryHarvest : IAuxiliaryHarvest
    {
        #region Fields

        private readonly ClusteredValueJumpAuxiliaryAnnotation _annotation;

        private readonly StructureDimensionKey _fromCategoryKey;

        private readonly SeriesKey _fromSeriesKey;

        private readonly ISyntaxPackageResult _properties;

        private readonly StructureKeyIndexMap _structureKeyIndexMap;

        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        private readonly StructureDimensionKey _toCategoryKey;

        private readonly SeriesKey _toSeriesKey;

        /// <summary>
        /// Endpoints collected by Add, keyed by vector dimension index. An entry is created the
        /// first time a dimension is seen even if nothing matches, and ToResults skips incomplete
        /// entries.
        /// </summary>
        private Dictionary<int, Helper> _cache = new Dictionary<int, Helper>();

        #endregion

        #region Constructors

        public ClusteredValueJumpAuxiliaryHarvest(ClusteredValueJumpAuxiliaryAnnotation clusteredValueJumpSyntaxAnnotation, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _annotation = clusteredValueJumpSyntaxAnnotation ?? throw new ArgumentNullException(nameof(clusteredValueJumpSyntaxAnnotation));
            _structureKeyIndexMap = structureKeyIndexMap ?? throw new ArgumentNullException(nameof(structureKeyIndexMap));
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
            _properties = properties ?? throw new ArgumentNullException(nameof(properties));

            _fromCategoryKey = _annotation.FromCategory;
            _toCategoryKey = _annotation.ToCategory;
            _fromSeriesKey = _annotation.FromSeries;
            _toSeriesKey = _annotation.ToSeries;
        }

        #endregion

        #region Properties

        public IAuxiliarySyntaxAnnotation Annotation => _annotation;

        #endregion

        #region Functions

        void IAuxiliaryHarvest.Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult)
        {
            foreach (ChartDataPointInternalResult dataPoint in categoryResult.DataPoints)
            {
                int key = dataPoint.VectorDimensionIndex;

                if (!_cache.TryGetValue(key, out Helper value))
                {
                    value = new Helper();
                    _cache.Add(key, value);
                }

                // If the from and to category keys are equal, both branches run for the same data
                // point. The auxiliary path is recorded for any data point in the matching
                // category, but the value path only for the matching series. A later category with
                // the same key and dimension overwrites earlier paths.
                if (dataPoint.CategoryKey == _fromCategoryKey)
                {
                    value.FromAuxiliaryNodePath = auxiliarySyntaxNodePath;

                    if (dataPoint.SeriesKey == _fromSeriesKey)
                    {
                        value.FromValue = dataPoint.SeriesSyntaxNodePath;
                    }
                }

                if (dataPoint.CategoryKey == _toCategoryKey)
                {
                    value.ToAuxiliaryNodePath = auxiliarySyntaxNodePath;

                    if (dataPoint.SeriesKey == _toSeriesKey)
                    {
                        value.ToValue = dataPoint.SeriesSyntaxNodePath;
                    }
                }
            }
        }

        private ITextContent Calculate(ISyntaxNodePath fromValuePath, ISyntaxNodePath toValuePath)
        {
            var fromContent = _properties.GetDataValue(fromValuePath);

            var toContent = _properties.GetDataValue(toValuePath);

            return Calculate(fromContent, toContent);
        }

        /// <summary>
        /// Both values must be present NumberRuns; otherwise the literal text NaN is returned. For
        /// example, from 120 to 150 gives 30, shown with the from value's format and style.
        /// </summary>
        private ITextContent Calculate(Maybe<ITextContent> fromContent, Maybe<ITextContent> toContent)
        {
            const string nan = "NaN";

            if (!fromContent.HasValue || !(fromContent.Value is NumberRun fromNumberRun))
            {
                return new TextRun(nan, TextStyle.Empty);
            }

            if (!toContent.HasValue || !(toContent.Value is NumberRun toNumberRun))
            {
                return new TextRun(nan, TextStyle.Empty);
            }

            // Only the numeric values are subtracted; the to value's format and text style are
            // ignored.
            var v = toNumberRun.Number.Value - fromNumberRun.Number.Value;

            var format = fromNumberRun.Number.CompositeFormat;

            var textStyle = fromNumberRun.TextStyle;

            return new NumberRun(new Number(v, format), textStyle);
        }

        /// <summary>
        /// A lazy iterator, so nothing runs until it is enumerated. If any of the four keys cannot
        /// be resolved, no auxiliary is produced at all. Category indexes come from the structure
        /// key map, and series indexes come from the finished definition's series key map.
        /// </summary>
        IEnumerable<AuxiliaryInternalResult> IAuxiliaryHarvest.ToResults(IPlotDefinitionResult plotDefinitionResult)
        {
            if (!_structureKeyIndexMap.TryGetByKey(_annotation.FromCategory, out int fromCategoryIndex))
            {
                yield break;
            }

            if (!_structureKeyIndexMap.TryGetByKey(_annotation.ToCategory, out int toCategoryIndex))
            {
                yield break;
            }

            if (!plotDefinitionResult.SeriesKeyMap.TryGetByKey(_annotation.FromSeries, out int fromSeriesIndex))
            {
                yield break;
            }

            if (!plotDefinitionResult.SeriesKeyMap.TryGetByKey(_annotation.ToSeries, out int toSeriesIndex))
            {
                yield break;
            }

            foreach (var pair in _cache)
            {
                int dimesionIndex = pair.Key;

                var value = pair.Value;

                // A dimension that lacks either auxiliary path or either value is skipped with no
                // result.
                if (value.FromAuxiliaryNodePath == null)
                {
                    continue;
                }

                if (value.ToAuxiliaryNodePath == null)
                {
                    continue;
                }

                if (value.FromValue == null)
                {
                    continue;
                }

                if (value.ToValue == null)
                {
                    continue;
                }

                var content = Calculate(value.FromValue, value.ToValue);

                // The label comes from the first auxiliary label child of the from-side auxiliary
                // node. If there is no such child, or its content renders empty, the label is
                // empty but the auxiliary is still produced.
                var label = value.FromAuxiliaryNodePath.GetDirectDescendents<AuxiliaryLabelAnnotation>().MaybeFirst()
                    .PipeMaybe(x => ChartLabelFactory.CreateValueJumpLabel(x, content, _textFlowSyntaxRenderer.AsRenderer(), _properties));

                // The identifier and all styling come from the from-side auxiliary path, so
                // properties on the to-side auxiliary node play no part.
                var id = new SyntaxNodeIdentifier(_annotation.Producer, value.FromAuxiliaryNodePath);

                var zOrder = _properties.ResolveValue<int, ZOrderProperty>(value.FromAuxiliaryNodePath);

                var fill = _properties.ResolveValue<Color, FillProperty>(value.FromAuxiliaryNodePath);

                var lineThickness = _properties.ResolveValue<double, LineThicknessProperty>(value.FromAuxiliaryNodePath);

                var element = new ClusteredValueJumpAuxiliary(id, label, zOrder, fromCategoryIndex, toCategoryIndex, fromSeriesIndex, toSeriesIndex, fill, lineThickness);

                // Each result is tied to the plot group annotation and to the vector dimension
                // index it was collected under.
                yield return new AuxiliaryInternalResult(_annotation.PlotGroupAnnotation, dimesionIndex, element);
            }
        }

        #endregion

        #region Types

        /// <summary>
        /// Mutable endpoint record for one dimension; a null property means that endpoint was never
        /// seen.
        /// </summary>
        private class Helper
        {
            #region Properties

            public ISyntaxNodePath FromAuxiliaryNodePath { get; set; }

            public ISyntaxNodePath FromValue { get; set; }

            public ISyntaxNodePath ToAuxiliaryNodePath { get; set; }

            public ISyntaxNodePath ToValue { get; set; }

            #endregion
        }

        #endregion
    }
}
