/*
 * Looks up series definitions by key in an immutable list built from one or more series
 * structures. Add returns a new resolver and leaves the original unchanged. When keys are
 * duplicated, the first match wins.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public sealed class SeriesDefinitionReferenceResolver : ISyntaxExternalReferenceResolver<SeriesKey, SeriesDefinition>
    {
        /// <summary>
        /// Builds a new empty resolver on each access.
        /// </summary>
        public static SeriesDefinitionReferenceResolver Empty => new SeriesDefinitionReferenceResolver();

        private readonly ImmutableArray<SeriesDefinition> _valueSourceItems;

        private SeriesDefinitionReferenceResolver()
        {
            _valueSourceItems = ImmutableArray<SeriesDefinition>.Empty;
        }

        private SeriesDefinitionReferenceResolver(ImmutableArray<SeriesDefinition> valueSourceItems)
        {
            _valueSourceItems = valueSourceItems;
        }

        public SeriesDefinitionReferenceResolver(SeriesStructure valueSource)
        {
            if (valueSource == null)
                throw new ArgumentNullException(nameof(valueSource));

            _valueSourceItems = valueSource.Items;
        }

        public SeriesDefinitionReferenceResolver Add(SeriesStructure valueSource)
        {
            return new SeriesDefinitionReferenceResolver(_valueSourceItems.AddRange(valueSource.Items));
        }
        
        public SeriesDefinition ResolveReference(SeriesKey key)
        {
            // Throws InvalidOperationException when no definition has the key, so call
            // ValidateReference first when the key may be unknown.
            return _valueSourceItems.First(x => x.Key.Equals(key));
        }

        public bool ValidateReference(SeriesKey key)
        {
            return _valueSourceItems.Any(x => x.Key.Equals(key));
        }
    }
}
