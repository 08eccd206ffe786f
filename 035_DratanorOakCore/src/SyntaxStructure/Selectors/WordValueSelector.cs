/*
 * Matches nodes by comparing a word taken from the path with a fixed string under a
 * StringComparisonOperator, case-insensitively in the invariant culture; negated operators run as
 * their positive forms and are inverted at the end.
 */
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class WordValueSelector : ISyntaxNodeSelector
{
    readonly string _comparand;
    readonly StringComparisonOperator _operator;

    public WordValueSelector(StringComparisonOperator @operator, string comparand)
    {
        this._operator = @operator;
        _comparand = comparand;
    }

    /// <summary>
    /// Tries GetWordAt(false) first and falls back to GetWordAt(true), returning true as soon as
    /// either word satisfies the operator.
    /// </summary>
    static bool AcceptsCore(ISyntaxNodePath path, string comparand, StringComparisonOperator @operator)
    {
        var word = path.GetWordAt(false);
        if (@operator.Matches(comparand, word, StringComparison.InvariantCultureIgnoreCase))
        {
            return true;
        }
        word = path.GetWordAt(true);
        return @operator.Matches(comparand, word, StringComparison.InvariantCultureIgnoreCase);
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Negation happens once, after both word attempts, so NotEqual passes only when neither
        // word equals the comparand; e.g. with comparand "total" and words "TOTAL" and "sum",
        // Equals matches the first and NotEqual returns false.
        var matchOperator = this._operator switch
        {
            StringComparisonOperator.NotEqual => StringComparisonOperator.Equals,
            StringComparisonOperator.NotContains => StringComparisonOperator.Contains,
            _ => this._operator
        };

        var matches = AcceptsCore(path, _comparand, matchOperator);

        return this._operator switch
        {
            StringComparisonOperator.NotEqual => !matches,
            StringComparisonOperator.NotContains => !matches,
            _ => matches
        };
    }
}
