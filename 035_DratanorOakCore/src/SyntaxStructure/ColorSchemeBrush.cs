/*
 * Resolves the colour for one member of a series by asking an external colour scheme for the entry
 * at SeriesIndex out of SeriesCount. ResolveValue goes through ResolveValueCore, which first turns
 * ColorPointer into a colour pointer by way of the ambient context and then resolves that pointer
 * to a concrete Color. The result is wrapped with the origin stored at construction. Validate only
 * checks that the scheme reference can be resolved.
 */
using Grunt.Chromatics;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ColorSchemeBrush : ISyntaxPropertyValidationValue<Color>
{
    public ColorSchemeBrush(IColorSchemePointer colorPointer, int seriesIndex, int seriesCount, PropertyOrigin origin)
    {
        // A null scheme pointer is rejected here. Index and count are stored without any check, so
        // their range is left to the scheme's GetColor.
        ColorPointer = colorPointer ?? throw new ArgumentNullException(nameof(colorPointer));
        SeriesIndex = seriesIndex;
        SeriesCount = seriesCount;
        _origin = origin;
    }

    /// <summary>
    /// A brush made without an origin records its colour as PropertyOrigin.Default.
    /// </summary>
    public ColorSchemeBrush(IColorSchemePointer colorPointer, int seriesIndex, int seriesCount)
        : this(colorPointer, seriesIndex, seriesCount, PropertyOrigin.Default)
    {
    }

    public IColorSchemePointer ColorPointer { get; }

    PropertyOrigin _origin;

    public int SeriesCount { get; }

    public int SeriesIndex { get; }

    static Color ResolveColor(IColorPointer pointer, ISyntaxAmbientContext ambientContext)
        => ColorPointerResolver.Resolve(pointer, ambientContext);

    Color ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var colorPointer = ResolveColorPointer(ambientContext);
        return ResolveColor(colorPointer, ambientContext);
    }

    /// <summary>
    /// This is public, so callers can get the scheme's colour pointer without turning it into a
    /// Color.
    /// </summary>
    public IColorPointer ResolveColorPointer(ISyntaxAmbientContext ambientContext)
    {
        var colorScheme = ambientContext.ResolveExternalReference<IColorSchemePointer, IColorScheme>(ColorPointer);
        return colorScheme.GetColor(SeriesIndex, SeriesCount);
    }

    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        => new TraceableValue<Color>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);

    public bool Validate(ISyntaxAmbientContext ambientContext)
        => ambientContext.ValidateExternalReference<IColorSchemePointer, IColorScheme>(ColorPointer);
}
