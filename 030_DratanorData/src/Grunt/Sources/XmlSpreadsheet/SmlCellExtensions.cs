/*
 * Finds which character positions of a cell's flattened text are subscript or superscript. Both
 * methods fold over the inline runs with the same private accumulator. Its running offset moves in
 * step with the string that SmlCell.InlinesToString builds, so the indices line up with that text.
 */
using System.Collections.Immutable;
using Dratanor.SpreadsheetML;

namespace Grunt.Sources.XmlSpreadsheet;

public static class SmlCellExtensions
{
    public static ImmutableHashSet<int> GetSubscriptIndices(this SmlCell cell)
    {
        // A cell without inline runs has no marked positions.
        if (cell.Inlines is not { } inlinesVal) return ImmutableHashSet<int>.Empty;

        return inlinesVal.Aggregate(new Accumulate(0, ImmutableHashSet<int>.Empty), (accumulate, tuple) =>
        {
            // A text run advances the offset by its length and, if it is subscript, adds every
            // position it covers. Any other element advances the offset by one, matching its
            // single newline. For example, plain "H", subscript "2" and plain "O" give the set
            // {1}.
            return tuple is Inline inline
                ? accumulate with
                {
                    CharIndex = accumulate.CharIndex + inline.Value.Length,
                    Indices =
                        inline.Subscript
                            ? accumulate.Indices.Union(Enumerable.Range(accumulate.CharIndex, inline.Value.Length))
                            : accumulate.Indices
                }
                : accumulate with { CharIndex = accumulate.CharIndex + 1 };
        }).Indices;
    }

/// <summary>
/// Walks the runs in the same way as GetSubscriptIndices, but checks the Superscript flag instead.
/// </summary>
public static ImmutableHashSet<int> GetSuperscriptIndices(this SmlCell cell)
    {
        if (cell.Inlines is not { } inlinesVal)
        {
            return ImmutableHashSet<int>.Empty;
        }
        else
        {
            return inlinesVal.Aggregate(new Accumulate(0, ImmutableHashSet<int>.Empty), (charIndex, tuple) =>
            {
                return tuple is Inline inline ?
                    charIndex with
                    {
                        CharIndex = charIndex.CharIndex + inline.Value.Length,
                        Indices = inline.Superscript
                            ? charIndex.Indices.Union(Enumerable.Range(charIndex.CharIndex, inline.Value.Length))
                            : charIndex.Indices
                    }
                    : charIndex with { CharIndex = charIndex.CharIndex + 1 };
            }).Indices;
        }
    }

    /// <summary>
    /// Holds the running offset into the flattened text and the positions collected so far.
    /// </summary>
    private sealed record Accumulate(int CharIndex, ImmutableHashSet<int> Indices);
}
