using System.Collections.Immutable;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.SpreadsheetML.Styling;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Maps cell indices to their number format definitions.
/// </summary>
/// <remarks>
/// Number format maps provide efficient lookup of number format definitions by cell index.
/// Multiple cells can share the same number format (e.g., all cells in a column).
/// The map uses indirection: many-to-one lookup table mapping cell locations
/// to the number formats collection. This reduces memory usage when formats are shared.
/// </remarks>
public sealed class NumberFormatMap
{
    /// <summary>
    /// The collection of number format definitions.
    /// </summary>
    private readonly ImmutableArray<INumberFormatDefinition> _formats;

    /// <summary>
    /// The index pointers mapping cell indices to format indices.
    /// </summary>
    private readonly int[] _pointers;

    /// <summary>
    /// Creates a number format map from preset definitions.
    /// </summary>
    /// <param name="source">The preset definitions with their applied indices.</param>
    /// <param name="cellCount">The total number of cells.</param>
    /// <returns>The number format map.</returns>
    public static NumberFormatMap Create(
        ImmutableArray<Preset<INumberFormatDefinition>> source,
        int cellCount)
    {
        var builder = ImmutableArray.CreateBuilder<INumberFormatDefinition>(source.Length);
        // Every cell starts at zero, so a cell named by no preset falls back to the first preset's
        // format. If the source is empty, reading such a cell fails because there is no format at
        // index zero.
        var pointers = new int[cellCount];

        for (int presetIndex = 0; presetIndex < source.Length; presetIndex++)
        {
            var preset = source[presetIndex];
            var format = ConvertToNumberFormat(preset.Definition);
            builder.Add(format);

            foreach (uint cellIndex in preset.Indices)
            {
                // When two presets list the same cell, the later preset wins. An index at or
                // beyond cellCount throws here, so the build fails.
                pointers[cellIndex] = presetIndex;
            }
        }

        // MoveToImmutable needs the count to equal the capacity. One format is added per preset,
        // so the two always match.
        return new NumberFormatMap(builder.MoveToImmutable(), pointers);
    }

    private NumberFormatMap(ImmutableArray<INumberFormatDefinition> formats, int[] pointers)
    {
        _formats = formats;
        _pointers = pointers;
    }

    /// <summary>
    /// Converts a number format definition, extracting delayed computations if necessary.
    /// </summary>
    /// <param name="definition">The number format definition.</param>
    /// <returns>The converted number format definition.</returns>
    private static INumberFormatDefinition ConvertToNumberFormat(INumberFormatDefinition definition)
    {
        // Delayed composites are resolved once, when the map is built. Lookups then return ready
        // definitions without evaluating anything per cell.
        return definition switch
        {
            DelayedCompositeNumberFormatDefinition delayedComposite =>
                ExtractDelayedDefinition(delayedComposite),

            _ => definition
        };
    }

    /// <summary>
    /// Extracts a delayed composite number format and converts it to a resolved composite.
    /// </summary>
    /// <param name="x">The delayed composite number format definition.</param>
    /// <returns>The resolved number format definition.</returns>
    private static INumberFormatDefinition ExtractDelayedDefinition(DelayedCompositeNumberFormatDefinition x)
    {
        // The value is read with a null target, as for a static member. A null result or failed
        // cast is not guarded beyond the fallback that follows.
        var delayedFormat = (ICompositeNumberFormat)x.MetaObject.GetValue(null);
        // A delayed value that resolves to null is replaced by the default composite format, so
        // the map never holds a null format for this case.
        var numberFormat = delayedFormat ?? CompositeNumberFormat.Default;

        return new CompositeNumberFormatDefinition(numberFormat);
    }

    /// <summary>
    /// Gets the number format for a cell by its index.
    /// </summary>
    /// <param name="cellIndex">The cell index.</param>
    /// <returns>The number format definition for the cell.</returns>
    public INumberFormatDefinition GetNumberFormatForCell(uint cellIndex)
    {
        // The cast to uint means no negative check is needed. Any value past cellCount is rejected
        // before the array read.
        if (cellIndex >= _pointers.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(cellIndex),
                "Cell index is outside bounds of cells");
        }

        int formatIndex = _pointers[cellIndex];
        // Pointers always hold a valid preset index, except when the source was empty, as
        // described where the pointers are created.
        return _formats[formatIndex];
    }
}
