/*
 * Resolves a color from a color pointer through the ambient context's external reference lookup
 * and tags it with an origin fixed at construction. ResolveValue and Validate each go through a
 * static helper that receives the pointer and the context.
 */
using System;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class ColorPropertyValue : ISyntaxPropertyValidationValue<Color>
    {
        private readonly PropertyOrigin _origin;
        private readonly IColorPointer _pointer;

        public ColorPropertyValue(IColorPointer pointer, PropertyOrigin origin)
        {
            _pointer = pointer ?? throw new ArgumentNullException(nameof(pointer));
            _origin = origin;
        }

        /// <summary>
        /// Throws ArgumentNullException when no ambient context is given, before any lookup is
        /// attempted.
        /// </summary>
        private static Color ResolveColor(IColorPointer pointer, ISyntaxAmbientContext ambientContext)
        {
            if (ambientContext is null)
            {
                throw new ArgumentNullException(nameof(ambientContext));
            }

            return ambientContext.ResolveExternalReference<IColorPointer, Color>(pointer);
        }

        /// <summary>
        /// Asks the context whether the pointer can be resolved to a Color, after the same null
        /// check as ResolveColor.
        /// </summary>
        private static bool ValidatePointer(IColorPointer pointer, ISyntaxAmbientContext ambientContext)
        {
            if (ambientContext is null)
            {
                throw new ArgumentNullException(nameof(ambientContext));
            }

            return ambientContext.ValidateExternalReference<IColorPointer, Color>(pointer);
        }

        public ITraceableValue<Color> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<Color> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // Every resolution performs a fresh lookup and attaches the stored origin.
            return new TraceableValue<Color>(
                ResolveColor(_pointer, ambientContext),
                _origin);
        }

        public bool Validate(ISyntaxAmbientContext ambientContext) => ValidatePointer(_pointer, ambientContext);
    }
}
