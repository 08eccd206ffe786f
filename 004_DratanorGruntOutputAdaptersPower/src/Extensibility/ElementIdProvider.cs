/*
 * Builds element IDs by prefixing a fixed string to either a type's short name or a given
 * identifier. Both type-based overloads route through the string overload, so all of them share
 * its non-blank check.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    /// <summary>
    /// Identifier provider for extensibility elements
    /// </summary>
    public sealed class ElementIdProvider : IElementIdProvider<IIdentifiableElementFactory>
    {
        private const string c_name = "Dratanor.Grunt.";

        /// <inheritdoc/>
        public string CreateID(IIdentifiableElementFactory blueprint)
        {
            var type = blueprint.GetType();
            // The runtime type's Name carries no namespace, so two factory classes with the same
            // name get the same ID.
            return CreateID(type.Name);
        }

        /// <inheritdoc/>
        public string CreateID(string identifier)
        {
            // Null, empty and whitespace-only identifiers are rejected before the prefix is added.
            if (string.IsNullOrWhiteSpace(identifier))
            {
                throw new ArgumentException("identifier must be non-empty", nameof(identifier));
            }
            return c_name + identifier;
        }

        /// <inheritdoc/>
        public string CreateID<TSpecific>() where TSpecific : IIdentifiableElementFactory
        {
            var type = typeof(TSpecific);
            // Uses the compile-time type argument. For the same class this yields the same ID as
            // the instance overload.
            return CreateID(type.Name);
        }
    }
}
