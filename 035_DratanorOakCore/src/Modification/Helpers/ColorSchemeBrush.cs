/*
 * Picks a series color from a color scheme in two lookups through the ambient context. First the
 * scheme pointer resolves to an IColorScheme. The scheme then maps the series position to a color
 * pointer, and that pointer resolves to the final Color. The result is tagged with the origin
 * given at construction.
 */
using System;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public sealed class ColorSchemeBrush : ISyntaxPropertyValidationValue<Color>
    {
        private readonly PropertyOrigin _origin;

        public ColorSchemeBrush(
            IColorSchemePointer colorPointer, 
            int seriesIndex, 
            int seriesCount,
            PropertyOrigin origin)
        {
            ColorPointer = colorPointer ?? throw new ArgumentNullException(nameof(colorPointer));
            SeriesIndex = seriesIndex;
            SeriesCount = seriesCount;
            _origin = origin;
        }

        /// <summary>
        /// Pointer to the scheme; it is the only thing Validate checks.
        /// </summary>
        public IColorSchemePointer ColorPointer { get; }

        public int SeriesCount { get; }

        public int SeriesIndex { get; }

        private Color ResolveValueCore(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<Color> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {

            var scheme = ambientContext.ResolveExternalReference
                <IColorSchemePointer, IColorScheme>(ColorPointer);
            // Index and count are passed on unchanged. For example, SeriesIndex 2 with SeriesCount
            // 5 calls GetColor(2, 5), and whatever pointer the scheme returns is then resolved.
            var colorPointer = scheme.GetColor(SeriesIndex, SeriesCount);
            return ambientContext.ResolveExternalReference<IColorPointer, Color>(colorPointer);
        }

        public ITraceableValue<Color> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<Color> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations) => 
                new TraceableValue<Color>(
                    ResolveValueCore(ambientContext, chainedProperty, properties, calculations),
                    _origin);

        /// <summary>
        /// Checks only that the scheme pointer resolves. The color pointer the scheme returns later
        /// is not validated here.
        /// </summary>
        public bool Validate(ISyntaxAmbientContext ambientContext) => 
            ambientContext.ValidateExternalReference<IColorSchemePointer, IColorScheme>(ColorPointer);
    }
}
