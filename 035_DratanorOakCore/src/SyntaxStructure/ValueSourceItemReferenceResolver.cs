/*
 * Resolves series keys to their full definitions by linear search over an immutable array, built
 * from one series structure and grown by Add, which yields a new resolver and leaves the current
 * one untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public sealed class ValueSourceItemReferenceResolver : ISyntaxExternalReferenceResolver<SeriesKey, SeriesDefinition>
    {
        private readonly ImmutableArray<SeriesDefinition> _valueSourceItems;

        /// <summary>
        /// Each access builds a fresh instance holding no definitions.
        /// </summary>
        public static ValueSourceItemReferenceResolver Empty => new ValueSourceItemReferenceResolver();

        /// <summary>
        /// Creates a new reference resolver with no references.
        /// </summary>
        private ValueSourceItemReferenceResolver()
        {
            _valueSourceItems = ImmutableArray<SeriesDefinition>.Empty;
        }

        private ValueSourceItemReferenceResolver(ImmutableArray<SeriesDefinition> valueSourceItems)
        {
            _valueSourceItems = valueSourceItems;
        }

        public ValueSourceItemReferenceResolver(SeriesStructure valueSource)
        {
            if(valueSource == null)
                throw new ArgumentNullException(nameof(valueSource));

            _valueSourceItems = valueSource.Items;
        }

        public ValueSourceItemReferenceResolver Add(SeriesStructure valueSource)
        {
            // Appended definitions are not deduplicated, so a key may appear more than once.
            return new ValueSourceItemReferenceResolver(_valueSourceItems.AddRange(valueSource.Items));
        }

        public SeriesDefinition ResolveReference(SeriesKey key)
        {
            // First throws InvalidOperationException when no definition matches; with repeated
            // keys the earliest-added definition wins.
            return _valueSourceItems.First(x => x.Key.Equals(key));
        }

        public bool ValidateReference(SeriesKey key)
        {
            // Checking here first avoids the exception ResolveReference throws for an unknown key.
            return _valueSourceItems.Any(x => x.Key.Equals(key));
        }
    }
}
