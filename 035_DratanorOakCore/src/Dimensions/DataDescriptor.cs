using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Dimensions;

/// <summary>
/// Describes a data dimension by its values, so that dimensions with similar names can be told
/// apart: the first values that are not empty, as plain text.
/// </summary>
public static class DataDescriptor
{
    private const int c_shownValues = 3;

    /// <summary>
    /// The first three values that are not empty, separated by commas, with "…" after them when
    /// there are more; "empty" when all are empty. For example "Q1, Q2, Q3…".
    /// </summary>
    public static string Get(IEnumerable<Text> values)
    {
        var texts = values
            .Select(x => x.ToPlainText())
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Take(c_shownValues + 1)
            .ToList();
        if (texts.Count == 0)
            return "empty";
        var shown = string.Join(", ", texts.Take(c_shownValues));
        return texts.Count > c_shownValues ? shown + "…" : shown;
    }
}
