/*
 * Implements an agenda structure that records the visible optional columns as an ordered list of
 * keys, while the title column is treated as always visible and cannot be toggled. Every
 * visibility change returns either the same instance, when nothing would change, or a new instance
 * wrapping the updated list. Equality compares the key list element by element in order, so
 * structures that gained the same keys in a different order are not equal. The nested serializer
 * registers the list as member 0 and skips the constructor.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Agenda
{
    public sealed class StandardAgendaStructure : IAgendaStructure, IEquatable<StandardAgendaStructure>
    {
        /// <summary>
        /// Keys of the optional columns that are shown, in the order they were turned on;
        /// WithColumnVisibility never adds the title key or a duplicate.
        /// </summary>
        private readonly ImmutableList<AgendaStructureColumnKey> _activeKeys;

        /// <summary>
        /// Creates a new StandardAgendaStructure instance with all optional columns hidden by default.
        /// </summary>
        public static StandardAgendaStructure Create() => new(ImmutableList<AgendaStructureColumnKey>.Empty);

        /// <summary>
        /// Private, so new instances come only from Create, WithColumnVisibility or the serializer.
        /// </summary>
        private StandardAgendaStructure(ImmutableList<AgendaStructureColumnKey> activeKeys)
        {
            _activeKeys = activeKeys;
        }

        /// <summary>
        /// The explicit interface member forwards to the typed overload, so callers through
        /// IAgendaStructure get the same instance-reuse behaviour.
        /// </summary>
        IAgendaStructure IAgendaStructure.WithColumnVisibility(AgendaStructureColumnKey key, bool isVisible) => WithColumnVisibility(key, isVisible);

        public bool Equals(IAgendaStructure other)
        {
            return other is StandardAgendaStructure standardAgendaStructure && Equals(standardAgendaStructure);
        }

        public bool Equals(StandardAgendaStructure other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null other yields false; otherwise both lists must match in order, so [A, B] and
            // [B, A] compare unequal.
            return other != null && _activeKeys.SequenceEqual(other._activeKeys);
        }

        public override bool Equals(object obj)
        {
            return obj is StandardAgendaStructure other && Equals(other);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            // Feeds the active keys into the hash, so structures with equal lists produce equal
            // hashes.
            hash.AddRange(_activeKeys);

            return hash.ToHashCode();
        }

        public bool IsColumnVisible(AgendaStructureColumnKey key)
        {
            // The title column is reported visible whatever the list holds.
            if (key == AgendaColumnKeys.Structure.Title)
            {
                return true;
            }

            return _activeKeys.Contains(key);
        }

        public StandardAgendaStructure WithColumnVisibility(AgendaStructureColumnKey key, bool isVisible)
        {
            // Requests for the title column return this unchanged, even when isVisible is false.
            if (key == AgendaColumnKeys.Structure.Title)
            {
                return this;
            }

            if (isVisible)
            {
                // Showing a key is idempotent, which keeps the list free of duplicates. Starting
                // empty, showing A gives [A]; showing A again returns that same instance.
                if (!_activeKeys.Contains(key))
                {
                    return new StandardAgendaStructure(_activeKeys.Add(key));
                }

                return this;
            }
            else
            {
                // Hiding a key that is not shown returns this. Otherwise Remove drops the key, so
                // hiding A on [A, B] gives [B].
                if (!_activeKeys.Contains(key))
                {
                    return this;
                }

                return new StandardAgendaStructure(_activeKeys.Remove(key));
            }
        }

        public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<StandardAgendaStructure>
        {
            protected override void Configure()
            {
                // The constructor is skipped, and the only registered member is _activeKeys.
                SkipConstructor = true;

                // The member is registered by id 0 and by the field name taken from nameof, so
                // renaming the field changes the registered name.
                RegisterMember<ImmutableList<AgendaStructureColumnKey>>(0u, nameof(_activeKeys));
            }
        }
    }
}
