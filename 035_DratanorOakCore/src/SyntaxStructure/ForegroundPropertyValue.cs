/*
 * Wraps a color pointer and its origin as a foreground property value. ResolveValue turns the
 * pointer into a color by pointer kind and tags it with the origin. Validate reports whether the
 * pointer can be resolved: local, high-contrast and binding pointers always pass, while external
 * ones are checked against the ambient context.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure
{
	public sealed class ForegroundPropertyValue : ISyntaxPropertyValidationValue<Color>
    {
        public ForegroundPropertyValue(IColorPointer pointer, PropertyOrigin origin)
        {
            this.Pointer = pointer;
            this.Origin = origin;
        }

        public PropertyOrigin Origin { get; }
        public IColorPointer Pointer { get; }

        /// <summary>
        /// Case order matters, because a pointer that matches more than one case takes the first.
        /// High-contrast pointers ignore the pointer's own data and resolve from the surrounding
        /// context, and unknown kinds throw NotSupportedException.
        /// </summary>
        private static Color ResolveColor(IColorPointer pointer, ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            switch (pointer)
            {
                case ILocalColorPointer localColorPointer:
                    return LocalColorResolver.ResolveReference(localColorPointer);
                case HighContrastColorPointer highContrastColorPointer:
                    return HighContrastValueResolver.ResolveValue(ambientContext, chainedProperty, properties, calculations);
                case BindingColorPointer bindingColorPointer:
                    return bindingColorPointer.Strategy.ResolveValue(ambientContext, chainedProperty, properties, calculations);
                case IExternalColorPointer externalColorPointer:
                    // External pointers are the only kind looked up through the ambient context.
                    return ambientContext.ResolveExternalReference<IExternalColorPointer, Color>(externalColorPointer);
                default:
                    throw new NotSupportedException(string.Format("Unsupported pointer type: {0}", pointer.GetType()));
            }
        }

        /// <summary>
        /// Must list the same pointer kinds as ResolveColor; a kind added there but not here makes
        /// validation throw.
        /// </summary>
        private static bool ValidatePointer(IColorPointer pointer, ISyntaxAmbientContext ambientContext)
        {
            switch (pointer)
            {
                case ILocalColorPointer _:
                case HighContrastColorPointer _:
                case BindingColorPointer _:
                    return true;
                case IExternalColorPointer externalColorPointer:
                    return ambientContext.ValidateExternalReference<IExternalColorPointer, Color>(externalColorPointer);
                default:
                    throw new NotSupportedException(string.Format("Unsupported pointer type: {0}", pointer.GetType()));
            }
        }

        public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            var color = ForegroundPropertyValue.ResolveColor(this.Pointer, ambientContext, chainedProperty, properties, calculations);
            // Pairing the color with Origin lets callers trace which property source supplied it.
            return new TraceableValue<Color>(color, this.Origin);
        }

        public bool Validate(ISyntaxAmbientContext ambientContext)
        {
            return ForegroundPropertyValue.ValidatePointer(this.Pointer, ambientContext);
        }
    }
}
