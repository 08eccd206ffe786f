/*
 * Matches nodes whose text compares to a fixed string under an operator. For an unconstrained text
 * character, Equals uses IsTextMatch to check that the character sits inside an occurrence of the
 * string, and other operators compare the plain text of its text flow. Otherwise the data value
 * resolved under the constraint is compared, and a single boolean is matched against true/false or
 * 1/0.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using System;

using Tables;
using Modification;

using Enums;
using System.Collections.Immutable;
using SyntaxStructure.Annotations;
using SyntaxStructure.Modules;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

public sealed class TextValueSelector : ISyntaxNodeSelector, IEquatable<TextValueSelector>
{
    readonly DataPointerConstraint _constraint;
    readonly StringComparisonOperator _operator;
    readonly string _text;

    /// <summary>
    /// With no visible series this yields one unconstrained selector. Otherwise each visible series
    /// gets a selector constrained to its data key along the series direction, and the selectors
    /// are joined by AnySelector.
    /// </summary>
    public static ISyntaxNodeSelector FromSeries(SeriesStructure seriesStructure, StringComparisonOperator @operator, string text)
    {
        var series = seriesStructure.VisibleSeries();

        if (series.IsEmpty())
        {
            return new TextValueSelector(@operator, text, DataPointerConstraint.NoConstraint);
        }

        return AnySelector.Create([.. series.Select(x => new TextValueSelector(@operator, text, CreateConstraint(seriesStructure.Direction, x.DataKey)))]);
    }

    public TextValueSelector(StringComparisonOperator @operator, string text, DataPointerConstraint constraint)
    {
        _operator = @operator;
        _text = text;
        _constraint = constraint;
    }

    /// <summary>
    /// Row direction puts the key in the second constraint argument and column direction in the
    /// first; any other direction throws NotSupportedException.
    /// </summary>
    static DataPointerConstraint CreateConstraint(DimensionDirection direction, Dratanor.Data.Infrastructure.DataDimensionKey dataKey) => direction switch
    {
        DimensionDirection.Row => new DataPointerConstraint(null, dataKey),
        DimensionDirection.Column => new DataPointerConstraint(dataKey, null),
        _ => throw new NotSupportedException()
    };

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver properties)
    {
        if (path.Current.Annotation is TextCharacterAnnotation textCharacter && _constraint.Equals(DataPointerConstraint.NoConstraint))
        {
            return _operator == StringComparisonOperator.Equals
                ? IsTextMatch(path, properties, textCharacter)
                : _operator.Matches(_text, GetText(path, properties), StringComparison.Ordinal);
        }

        var text = properties.GetDataValue(path, _constraint);

        // A single boolean run ignores the operator: false matches "false" in any case or "0", and
        // true matches "true" in any case or "1".
        if (text.AsSingleInline<Dratanor.Data.Infrastructure.BooleanRun>() is { } boolean)
        {
            if (!boolean.State)
            {
                return (_text.Equals("false", StringComparison.OrdinalIgnoreCase) || _text.Equals("0") );
            }

            return (_text.Equals("true", StringComparison.OrdinalIgnoreCase) || _text.Equals("1"));
        }

        return _operator.Matches(_text, text.ToPlainText(), StringComparison.Ordinal);
    }

    /// <summary>
    /// Equality and GetHashCode both use the operator, constraint and text, so equal selectors hash
    /// alike.
    /// </summary>
    public bool Equals(TextValueSelector? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return other._operator == _operator && other._constraint.Equals(_constraint) && other._text == _text;
    }

    public override bool Equals(object? obj) => obj is TextValueSelector s && Equals(s);

    public override int GetHashCode() => ((unchecked(370822704 * -1521134295) + EqualityComparer<DataPointerConstraint>.Default.GetHashCode(_constraint)) * -1521134295 + _operator.GetHashCode()) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_text);

    /// <summary>
    /// Reads the data value of the nearest enclosing text flow as plain text; a node outside any
    /// text flow throws.
    /// </summary>
    public string GetText(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        var parent = path.GetClosest<TextFlowSyntaxAnnotation>()
            ?? throw new NullReferenceException("parent");

        return properties.GetDataValue(parent, _constraint).ToPlainText();
    }

    /// <summary>
    /// Cheap checks run first: whether the character alone equals the text, or whether the text
    /// lacks it. Only after those is the flow text read and the match grown outward from this
    /// character.
    /// </summary>
    public bool IsTextMatch(ISyntaxNodePath path, ISyntaxPropertyResolver properties, TextCharacterAnnotation textCharacter)
    {
        if (_text == textCharacter.Character.ToString())
        {
            return true;
        }

        if (!_text.Contains(textCharacter.Character))
        {
            return false;
        }

        var text = GetText(path, properties);

        if (_text == text)
        {
            return true;
        }

        if (!StringComparisonOperator.Contains.Matches(_text, text, StringComparison.Ordinal))
        {
            return false;
        }

        return ProcessNextChar(textCharacter.Character.ToString(), path, true);
    }

    public bool ProcessNextChar(string currentMatch, ISyntaxNodePath nextPath, bool forwardMatching)
    {
        return ProcessNextChar(currentMatch, nextPath, nextPath, forwardMatching);
    }

    /// <summary>
    /// Grows the match one neighbour at a time while it stays inside the search text. A forward
    /// failure drops the last, unmatched character and restarts backward from the initial path.
    /// Example: flow "abcd", text "abc", start on 'b': "bc" holds, "bcd" fails, so "bc" extends
    /// backward to "abc" and matches.
    /// </summary>
    public bool ProcessNextChar(string currentMatch, ISyntaxNodePath nextPath, ISyntaxNodePath initialPath, bool forwardMatching)
    {
        var next = forwardMatching
            ? nextPath.GetNextCharacter()
            : nextPath.GetPreviousCharacter();

        if (next?.Current.Annotation is TextCharacterAnnotation textCharacter)
        {
            var newMatch = forwardMatching
                ? string.Concat(currentMatch, textCharacter.Character)
                : string.Concat(textCharacter.Character, currentMatch);

            currentMatch = newMatch;

            if (currentMatch == _text)
            {
                return true;
            }

            if (_text.Contains(currentMatch))
            {
                return ProcessNextChar(currentMatch, next.GetNodePath(), initialPath, forwardMatching);
            }

            // A backward mismatch falls through to false; only forward mismatches get a second,
            // backward pass.
            if (forwardMatching)
            {
                return ProcessNextChar(currentMatch[..^1], initialPath, false);
            }
        }
        else if (forwardMatching)
        {
            // At the end of the text nothing is dropped, since [..^0] keeps the whole match,
            // before the backward pass starts.
            return ProcessNextChar(currentMatch[..^0], initialPath, false);
        }
        
        return false;
    }
}
