/*
 * Turns category results into labels that show the change between two categories. Add is called
 * once per category result and, for each vector dimension, keeps the node path and summed value of
 * the category at the annotation's from index and at its to index. ToResults then walks the
 * dimensions, renders To minus From as a label at the from node, resolves the fill color at that
 * node, and yields one auxiliary per dimension. The structure key map and the plot definition
 * result are stored or passed in but never read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.MigrationTypes.LegacyHelpers;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class LegacyCagrAuxiliaryHarvest : IAuxiliaryHarvest
    {
        /// <summary>
        /// Per-dimension state; a null path means that category has not been seen yet.
        /// </summary>
        private sealed class Helper
        {
            public SyntaxNodePath FromAuxiliaryNodePath { get; set; }
            public double FromValue { get; set; }
            public SyntaxNodePath ToAuxiliaryNodePath { get; set; }
            public double ToValue { get; set; }
        }
        private readonly LegacyCagrSyntaxAnnotation _annotation;
        private readonly int _fromCategoryIndex;
        private readonly ISyntaxPackageResult _properties;
        private readonly StructureKeyIndexMap _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
        private readonly int _toCategoryIndex;
        /// <summary>
        /// Keyed by vector dimension index. Add creates an entry on the first result for a
        /// dimension even when its category matches neither index.
        /// </summary>
        private Dictionary<int, Helper> _cache = new Dictionary<int, Helper>();
        public LegacyCagrAuxiliaryHarvest(LegacyCagrSyntaxAnnotation stackedValueJumpSyntaxAnnotation, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
        {
            _annotation = stackedValueJumpSyntaxAnnotation ?? throw new ArgumentNullException(nameof(stackedValueJumpSyntaxAnnotation));
            _structureKeyIndexMap = structureKeyIndexMap ?? throw new ArgumentNullException(nameof(structureKeyIndexMap));
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
            _properties = properties ?? throw new ArgumentNullException(nameof(properties));

            _fromCategoryIndex = _annotation.FromIndex;
            _toCategoryIndex = _annotation.ToIndex;
        }
        public IAuxiliarySyntaxAnnotation Annotation => _annotation;
        void IAuxiliaryHarvest.Add(ISyntaxNodePath auxiliarySyntaxNodePath, ICategoryInternalResult categoryResult)
        {
            int dimensionIndex = categoryResult.VectorDimensionIndex;
            if (!_cache.TryGetValue(dimensionIndex, out Helper helper))
            {
                helper = new Helper();
                _cache.Add(dimensionIndex, helper);
            }

            // When the from and to indexes are equal, both branches run on the same result, giving
            // a difference of 0.
            if (categoryResult.CategoryIndex == _fromCategoryIndex)
            {
                helper.FromAuxiliaryNodePath = auxiliarySyntaxNodePath;
                // All data points of the category are summed, and an empty list gives 0. A later
                // result for the same category overwrites the stored value.
                helper.FromValue = categoryResult.DataPoints.Sum(x => x.DataPoint);
            }

            if (categoryResult.CategoryIndex == _toCategoryIndex)
            {
                helper.ToAuxiliaryNodePath = auxiliarySyntaxNodePath;
                helper.ToValue = categoryResult.DataPoints.Sum(x => x.DataPoint);
            }
        }
        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated; dimensions come out in
        /// dictionary order.
        /// </summary>
        IEnumerable<AuxiliaryInternalResult> IAuxiliaryHarvest.ToResults(IPlotDefinitionResult plotDefinitionResult)
        {
            foreach (KeyValuePair<int, Helper> pair in _cache)
            {
                int groupIndex = pair.Key;
                Helper helper = pair.Value;

                // A dimension that lacks either category yields no auxiliary.
                if (helper.FromAuxiliaryNodePath == null || helper.ToAuxiliaryNodePath == null)
                {
                    continue;
                }

                // For example, FromValue 120 and ToValue 150 give 30, and a drop from 150 to 120
                // gives -30.
                double difference = helper.ToValue - helper.FromValue;
                Maybe<ChartLabel> chartLabel =
                    ChartLabel.Render(helper.FromAuxiliaryNodePath, difference, _textFlowSyntaxRenderer, _properties);

                // If the renderer produces no label, the dimension is skipped.
                if (!chartLabel.HasValue)
                {
                    continue;
                }

                SyntaxNodeIdentifier auxiliaryIdentifier = new SyntaxNodeIdentifier(_annotation.Producer, helper.FromAuxiliaryNodePath);
                // The fill color and the identifier are both resolved at the from node, not at the
                // to node.
                Color color = _properties.ResolveValue<Color, FillProperty>(helper.FromAuxiliaryNodePath);
                LegacyCagrAuxiliary plot = new LegacyCagrAuxiliary(auxiliaryIdentifier, chartLabel.Value, color, _fromCategoryIndex, _toCategoryIndex);
                // The dimension index is used as the group index within the plot group.
                yield return new AuxiliaryInternalResult(_annotation.PlotGroupAnnotation, groupIndex, plot);
            }
        }
    }
}
