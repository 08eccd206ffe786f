/*
 * Sorts chart pieces by the producer that owns them, keeping one PlotOwnerBucket per owner. Every
 * add method resolves its owner through GetBucket and then forwards the call unchanged. GetBucket
 * replaces a PlotDefinitionProducer with its Parent, so plot definitions share their parent's
 * bucket. It finds existing buckets by a linear scan and creates a new bucket the first time an
 * owner is seen. Buckets are kept in order of first use, and that is the order OwnerBucket exposes
 * them in. All buckets receive the same index map, renderer and properties.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    internal sealed class ChartDirectionBucket
    {
        /// <summary>
        /// A LinkedList keeps insertion order, so buckets appear in the order their owners were
        /// first seen.
        /// </summary>
        private readonly LinkedList<PlotOwnerBucket> _ownerBuckets = new LinkedList<PlotOwnerBucket>();
        private readonly ISyntaxPackageResult _properties;
        private readonly StructureKeyIndexMap _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        public ChartDirectionBucket(
            StructureKeyIndexMap structureKeyIndexMap,
            IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
            ISyntaxPackageResult properties)
        {
            _structureKeyIndexMap = structureKeyIndexMap;
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
            _properties = properties;
        }

        /// <summary>
        /// Counts distinct resolved owners, not individual items added.
        /// </summary>
        public int Count => _ownerBuckets.Count;

        public IEnumerable<PlotOwnerBucket> OwnerBucket => _ownerBuckets;

        private PlotOwnerBucket GetBucket(ISyntaxNodeProducer owner)
        {
            // Only one level is unwrapped, so a Parent that is itself a PlotDefinitionProducer is
            // used as it is.
            if (owner is PlotDefinitionProducer plotDefinition)
            {
                owner = plotDefinition.Parent;
            }

            // Each lookup walks the whole list, so its cost grows with the number of owners.
            foreach (PlotOwnerBucket plotOwnerBucket in _ownerBuckets)
            {
                // Because the static type is an interface, == compares references, and two
                // distinct producer objects never share a bucket.
                if (plotOwnerBucket.Owner == owner)
                {
                    return plotOwnerBucket;
                }
            }

            var bucket = new PlotOwnerBucket(owner, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties);
            _ownerBuckets.AddLast(bucket);
            return bucket;
        }

        internal void AddAxis(
            ISyntaxNodeProducer owner,
            IPlotSyntaxAnnotation group,
            ISyntaxNodePath nodePath,
            ValueAxisAnnotation valueAxisAnnotation,
            ClippingAxisStyle clippingAxisStyle) =>
         GetBucket(owner).AddAxis(group, nodePath, valueAxisAnnotation, clippingAxisStyle);

        public void AddCategoryAxis(
            ISyntaxNodeProducer owner,
            CategoryAxisVisual categoryAxisDefinition) =>
            GetBucket(owner).AddCategoryAxis(categoryAxisDefinition);

        internal void AddCategoryLabel(
            ISyntaxNodeProducer owner,
            int categoryIndex,
            ISyntaxNodePath nodePath) =>
            GetBucket(owner).AddCategoryLabel(categoryIndex, nodePath);

        internal void AddGridline(
            ISyntaxNodeProducer producer,
            ISyntaxNodePath nodePath,
            GridlineAnnotation gridlineAnnotation) =>
            GetBucket(producer).AddGridline(nodePath, gridlineAnnotation);

        /// <summary>
        /// The owner comes from the node's annotation, so it goes through the same
        /// PlotDefinitionProducer unwrapping as the other add methods.
        /// </summary>
        public void Add(ChartHarvestInternalResult chartNode) => GetBucket(chartNode.Annotation.Owner).Add(chartNode);
    }
}
