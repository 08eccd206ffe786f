/*
 * Collects one auxiliary syntax node path per vector dimension index, then turns each into a value
 * line built from the number its data pointer resolves to. Add fills the cache from each
 * category's data points, and ToResults later reads it, so any Add calls should come before the
 * results are enumerated. ToResults skips an entry whenever its pointer, its content or a number
 * run cannot be resolved. Styling and the optional jump label come from the stored path through
 * the package properties and the text-flow renderer.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class ValueLineAuxiliaryHarvest : IAuxiliaryHarvest
    {
        private readonly ValueLineAuxiliaryAnnotation _annotation;
        private readonly ISyntaxPackageResult _properties;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
        /// <summary>
        /// Maps a data point's VectorDimensionIndex to the first path added for it, and later paths
        /// for the same index are ignored. For example, Add(pathA) with indices 0 and 1, then
        /// Add(pathB) with indices 1 and 2, gives 0→pathA, 1→pathA and 2→pathB.
        /// </summary>
        private Dictionary<int, ISyntaxNodePath> _cache = new Dictionary<int, ISyntaxNodePath>();

        public ValueLineAuxiliaryHarvest(ValueLineAuxiliaryAnnotation annotation, ISyntaxPackageResult properties, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer)
        {
            _annotation = annotation ?? throw new ArgumentNullException(nameof(annotation));
            _properties = properties ?? throw new ArgumentNullException(nameof(properties));
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
        }

        public IAuxiliarySyntaxAnnotation Annotation => _annotation;

        /// <summary>
        /// Every data point of the category registers this path under its dimension index, so one
        /// path can end up under several indices.
        /// </summary>
        void IAuxiliaryHarvest.Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult)
        {
            foreach (var dataPoint in categoryResult.DataPoints)
            {
                var categoryDimensionIndex = dataPoint.VectorDimensionIndex;

                if (!_cache.ContainsKey(categoryDimensionIndex))
                {
                    _cache.Add(categoryDimensionIndex, auxiliarySyntaxNodePath);
                }
            }
        }

        /// <summary>
        /// Content that is itself a NumberRun is returned as is. For a Paragraph, the runs are
        /// scanned in order and the first NumberRun is returned. Any other content, or a paragraph
        /// with no NumberRun, gives Empty.
        /// </summary>
        private Maybe<NumberRun> GetNumberRun(ITextContent content)
        {
            if (content is NumberRun numberRun)
            {
                return numberRun;
            }
            else if (content is Paragraph paragraph)
            {
                foreach (var run in paragraph.Runs)
                {
                    if (run is NumberRun innerNumberRun)
                    {
                        return innerNumberRun;
                    }
                }
            }

            return Maybe<NumberRun>.Empty;
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is resolved until it is enumerated, and each
        /// enumeration resolves everything again. Each cache entry yields at most one result.
        /// </summary>
        IEnumerable<AuxiliaryInternalResult> IAuxiliaryHarvest.ToResults(IPlotDefinitionResult plotDefinitionResult)
        {
            foreach (var entry in _cache)
            {
                var dimensionIndex = entry.Key;
                var auxiliarySyntaxNodePath = entry.Value;

                var maybeDataPointer = _annotation.DataPointer.Resolve(auxiliarySyntaxNodePath, DataPointerConstraint.NoConstraint);

                if (maybeDataPointer.HasValue)
                {
                    var maybeContent = maybeDataPointer.Value.GetData(_properties.AmbientContext);

                    if (maybeContent.HasValue)
                    {
                        var maybeNumberRun = GetNumberRun(maybeContent.Value);

                        if (maybeNumberRun.HasValue)
                        {
                            var number = maybeNumberRun.Value.Number.Value;

                            // Only direct descendants of the path are searched, and the first
                            // AuxiliaryLabelAnnotation found is used.
                            var maybeSubLabelAuxAnnotation = auxiliarySyntaxNodePath
                                .GetDirectDescendents<AuxiliaryLabelAnnotation>()
                                .MaybeFirst();

                            // The jump label stays Empty when the path has no such label
                            // annotation. The value line is still produced without it.
                            var valueJumpLabel = Maybe<ChartLabel>.Empty;

                            if (maybeSubLabelAuxAnnotation.HasValue)
                            {
                                valueJumpLabel = ChartLabelFactory.CreateValueJumpLabel(
                                    maybeSubLabelAuxAnnotation.Value,
                                    maybeContent.Value,
                                    _textFlowSyntaxRenderer.AsRenderer(),
                                    _properties);
                            }

                            var auxId = new SyntaxNodeIdentifier(_annotation.Producer, auxiliarySyntaxNodePath);

                            // Z-order, fill, thickness and line style are all resolved from the
                            // cached path. Two dimension indices that share a path therefore get
                            // identical styling.
                            var zindex = _properties.ResolveValue<int, ZOrderProperty>(auxiliarySyntaxNodePath);

                            var fill = _properties.ResolveValue<Color, FillProperty>(auxiliarySyntaxNodePath);

                            var thickness = _properties.ResolveValue<double, LineThicknessProperty>(auxiliarySyntaxNodePath);

                            var line = _properties.ResolveValue<Elements.Primitives.Line, LineProperty>(auxiliarySyntaxNodePath);
                            
                            var valueLineAuxiliary = new ValueLineAuxiliary(auxId, number, valueJumpLabel, zindex, fill, thickness, line);

                            // The dimension index comes from the cache key, which ties the value
                            // line back to the category dimension it was registered for.
                            yield return new AuxiliaryInternalResult(
                                _annotation.PlotGroupAnnotation,
                                dimensionIndex,
                                valueLineAuxiliary);
                        }
                    }
                }
            }
        }
    }
}
