/*
 * Collects auxiliary chart elements into one harvest per auxiliary key and then turns every
 * harvest into results. Add looks up the key in the cache, builds a harvest through CreateHarvest
 * the first time a key appears, and passes the node path and category on to that harvest.
 * ToResults flattens the results of all cached harvests into one immutable array for a given plot
 * definition. The three constructor dependencies are handed to every harvest created. Make all Add
 * calls before ToResults, because ToResults reads the cache as it is at that moment.
 */
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
    public sealed class AuxiliaryHarvester
    {
        /// <summary>
        /// Annotations that share an AuxiliaryKey feed the same harvest, so categories from
        /// different paths accumulate under one entry.
        /// </summary>
        private readonly Dictionary<ModifierAuxiliaryKey, IAuxiliaryHarvest> _cache = new Dictionary<ModifierAuxiliaryKey, IAuxiliaryHarvest>();
        private readonly ISyntaxPackageResult _properties;
        private readonly StructureKeyIndexMap _structureKeyIndexMap;
        private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

        public AuxiliaryHarvester(
            StructureKeyIndexMap structureKeyIndexMap,
            IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
            ISyntaxPackageResult properties)
        {
            _structureKeyIndexMap = structureKeyIndexMap ?? throw new ArgumentNullException(nameof(structureKeyIndexMap));
            _textFlowSyntaxRenderer = textFlowSyntaxRenderer ?? throw new ArgumentNullException(nameof(textFlowSyntaxRenderer));
            _properties = properties ?? throw new ArgumentNullException(nameof(properties));
        }

        /// <summary>
        /// The runtime annotation type chooses the harvest class and the dependencies it receives.
        /// Connector harvests get only the properties, and value-line harvests get no index map.
        /// Any other annotation type throws NotSupportedException.
        /// </summary>
        private IAuxiliaryHarvest CreateHarvest(IAuxiliarySyntaxAnnotation annotation)
        {
            switch (annotation)
            {
                case CagrAuxiliaryAnnotation cag:
                    return new StackedCagrAuxiliaryHarvest(cag, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties);

                case StackedValueJumpAuxiliaryAnnotation svj:
                    return new StackedValueJumpAuxiliaryHarvest(svj, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties);

                case ClusteredValueJumpAuxiliaryAnnotation cvj:
                    return new ClusteredValueJumpAuxiliaryHarvest(cvj, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties);

                case ConnectorAuxiliaryAnnotation c:
                    return new ConnectorAuxiliaryHarvest(c, _properties);

                case ValueLineAuxiliaryAnnotation vl:
                    return new ValueLineAuxiliaryHarvest(vl, _properties, _textFlowSyntaxRenderer);

                default:
                    throw new NotSupportedException("Unrecognized auxiliary");
            }
        }

        internal void Add(
            ISyntaxNodePath auxiliarySyntaxNodePath,
            IAuxiliarySyntaxAnnotation auxiliarySyntaxAnnotation,
            ICategoryInternalResult category)
        {
            // Get or create harvest
            if (!_cache.TryGetValue(auxiliarySyntaxAnnotation.AuxiliaryKey, out IAuxiliaryHarvest igm))
            {
                // Only the first annotation seen for a key decides the harvest type, and later
                // annotations with the same key are not inspected.
                igm = CreateHarvest(auxiliarySyntaxAnnotation);
                _cache.Add(auxiliarySyntaxAnnotation.AuxiliaryKey, igm);
            }

            // Add category to harvest
            igm.Add(auxiliarySyntaxNodePath, category);
        }

        /// <summary>
        /// Each harvest can contribute zero or more results, and an empty cache yields an empty
        /// array.
        /// </summary>
        internal ImmutableArray<AuxiliaryInternalResult> ToResults(IPlotDefinitionResult plotDefinitionResult)
        {
            return _cache
                .Select(x => x.Value)
                .SelectMany(x => x.ToResults(plotDefinitionResult))
                .ToImmutableArray();
        }
    }
}
