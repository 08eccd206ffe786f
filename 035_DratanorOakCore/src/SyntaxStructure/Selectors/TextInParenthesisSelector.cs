/*
 * Matches a text character enclosed by a bracket pair: parentheses, square brackets or curly
 * braces. Two EdgeCounter walkers leave the character, one backward and one forward, and each
 * keeps a running sum per bracket kind, where an opener adds one and a closer subtracts one. The
 * character matches once, for one kind, the backward sum is positive and the forward sum is
 * negative.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using System;

using Dratanor.Data.Infrastructure;

using Tables;

using SyntaxStructure.Annotations;
using SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

public sealed class TextInParenthesisSelector : ISyntaxNodeSelector, IEquatable<TextInParenthesisSelector>
{
    /// <summary>
    /// Walks characters in one direction from a start path, summing bracket values per kind until
    /// AtEnd is set.
    /// </summary>
    class EdgeCounter(ISyntaxNodePath path, bool forward)
    {
        public int Parenthesis { get; set; }
        public int SquareBrackets { get; set; }
        public int CurlyBraces { get; set; }
        public bool AtEnd { get; set; }
        public bool Forward { get; set; } = forward;

        public ISyntaxNodePath Path { get; set; } = path;

        /// <summary>
        /// Adds the current character's bracket values to the sums and reports whether it was any
        /// bracket.
        /// </summary>
        private bool Read()
        {
            // Expecting TextChracterAnnotation
            if (Path.Current.Annotation is not TextCharacterAnnotation textCharacter)
            {
                // There is a linebreak
                return false;
            }

            var c = textCharacter.Character;
            var paranthesis = IsParanthesis(c);
            var squareBracket = IsSquareBrackets(c);
            var curlyBraces = IsCurlyBraces(c);

            Parenthesis += paranthesis;
            SquareBrackets += squareBracket;
            CurlyBraces += curlyBraces;

            return paranthesis != 0 || squareBracket != 0 || curlyBraces != 0;
        }

        /// <summary>
        /// When no further character exists, Path stays where it is and AtEnd is set, which ends
        /// Search and the outer loop for this side.
        /// </summary>
        private void MoveNext()
        {
            ISyntaxNodePath nextPath = Forward
                ? Path.GetNextCharacter()
                : Path.GetPreviousCharacter();

            if (nextPath is null)
            {
                AtEnd = true;
                return;
            }

            Path = nextPath;
        }

        /// <summary>
        /// Drops the start character's value when it faces the walk, meaning an opener when going
        /// forward or a closer when going back. Example: starting on '(' the backward walker keeps
        /// +1 and the forward one drops it, so the bracket itself counts as enclosed if a ')'
        /// follows.
        /// </summary>
        private int Clamp(int value)
        {
            if (Forward)
            {
                if (value == 1)
                {
                    return 0;
                }
            }
            else
            {
                if (value == -1)
                {
                    return 0;
                }
            }

            return value;
        }

        public void ReadFirst()
        {
            // Ignore the first
            _ = Read();
            MoveNext();

            Parenthesis = Clamp(Parenthesis);
            SquareBrackets = Clamp(SquareBrackets);
            CurlyBraces = Clamp(CurlyBraces);
        }

        /// <summary>
        /// Stops right after the first bracket it reads, so both walkers advance by one bracket per
        /// round.
        /// </summary>
        public void Search()
        {
            while (!AtEnd)
            {
                var result = Read();
                MoveNext();

                if (result)
                {
                    return;
                }
            }
        }

        private int IsParanthesis(char character) => character switch
        {
            '(' => 1,
            ')' => -1,
            _ => 0
        };

        private int IsSquareBrackets(char character) => character switch
        {
            '[' => 1,
            ']' => -1,
            _ => 0
        };

        private int IsCurlyBraces(char character) => character switch
        {
            '{' => 1,
            '}' => -1,
            _ => 0
        };
    }

    public TextInParenthesisSelector()
    {
    }

    static DataPointerConstraint CreateConstraint(DimensionDirection direction, DataDimensionKey dataKey) => direction switch
    {
        DimensionDirection.Row => new DataPointerConstraint(null, dataKey),
        DimensionDirection.Column => new DataPointerConstraint(dataKey, null),
        _ => throw new NotSupportedException()
    };

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver properties)
    {
        if (path.Current.Annotation is not TextCharacterAnnotation textCharacter)
        {
            return false;
        }

        return IsTextMatch(path, properties, textCharacter);
    }

    /// <summary>
    /// The selector carries no state, so all instances are equal, and GetHashCode returns one
    /// constant to agree with that.
    /// </summary>
    public bool Equals(TextInParenthesisSelector? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return true;
    }

    public override bool Equals(object? obj) => obj is TextInParenthesisSelector s && Equals(s);

    public override int GetHashCode() => 370523704;

    public bool IsTextMatch(ISyntaxNodePath path, ISyntaxPropertyResolver properties, TextCharacterAnnotation textCharacter)
    {
        EdgeCounter left = new(path, false);
        EdgeCounter right = new(path, true);

        left.ReadFirst();
        right.ReadFirst();

        // A walker already at the end keeps its sums while the other continues. Example: in "a (b)
        // c" starting on b, the backward walker reaches '(' at +1 and the forward one reaches ')'
        // at -1, so b matches.
        while (!left.AtEnd || !right.AtEnd)
        {
            left.Search();
            right.Search();

            if (left.Parenthesis > 0 && right.Parenthesis < 0)
            {
                return true;
            }

            if (left.SquareBrackets > 0 && right.SquareBrackets < 0)
            {
                return true;
            }

            if (left.CurlyBraces > 0 && right.CurlyBraces < 0)
            {
                return true;
            }
        }

        return false;
    }
}
