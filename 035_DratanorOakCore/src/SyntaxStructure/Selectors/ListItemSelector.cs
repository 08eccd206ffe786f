/*
 * Matches nodes inside a paragraph that belongs to a list, comparing that paragraph's list level
 * against a fixed level with a chosen comparison. Accepts finds the closest paragraph, resolves
 * its list definition through the property resolver, and hands the level to Compare.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects list items.
/// </summary>
public sealed class ListItemSelector
    : ISyntaxNodeSelector
{
    /// <summary>
    /// Level 0 with greater-than-or-equal accepts any list item whose level is not negative.
    /// </summary>
    public static readonly ListItemSelector Any = new ListItemSelector(0, LevelComparisonOperation.GreaterThanOrEqual);

    private readonly int _level;
    private readonly LevelComparisonOperation _operation;

    public ListItemSelector(
        int level,
        LevelComparisonOperation operation)
    {
        _level = level;
        _operation = operation;
    }

    /// <summary>
    /// The resolved level is the left operand. With LessThan and a fixed level of 2, a paragraph at
    /// level 1 passes and one at level 2 does not. An unknown operation yields false.
    /// </summary>
    static bool Compare(
        int value,
        int comparand,
        LevelComparisonOperation operation)
    {
        return operation switch
        {
            LevelComparisonOperation.LessThan => value < comparand,
            LevelComparisonOperation.LessThanOrEqual => value <= comparand,
            LevelComparisonOperation.Equal => value == comparand,
            LevelComparisonOperation.GreaterThanOrEqual => value >= comparand,
            LevelComparisonOperation.GreaterThan => value > comparand,
            _ => false,
        };
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var paragraph = path.GetClosest<TextParagraphAnnotation>();
        if (paragraph == null)
        {
            return false;
        }

        var listDefinition = propertyResolver.ResolveValue<IListDefinition, ListDefinitionProperty>(paragraph);

        // A paragraph that resolves to no list definition is not a list item, whatever its level
        // would be.
        if (listDefinition.IsNone)
            return false;

        return Compare(listDefinition.Level, _level, _operation);
    }
}
