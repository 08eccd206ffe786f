/*
 * Matches a character node by the whitespace-delimited word that contains it. GetWord joins the
 * characters found by walking backward and forward from the node. The walk crosses from one text
 * run into the next within the same paragraph and stops at whitespace, at a non-character node or
 * at the paragraph's ends. Accepts then hands the stored text and the word to the comparison
 * operator, ignoring case under the invariant culture. Each character of a word rebuilds the whole
 * word, so every character of a matching word is accepted.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;
namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class WordValueSelector : ISyntaxNodeSelector
	{
		private readonly StringComparisonOperator _operator;
		private readonly string _text;
		public WordValueSelector(StringComparisonOperator @operator, string text)
		{
			_operator = @operator;
			_text = text;
		}
		/// <summary>
		/// Steps one character forward, using each annotation's Index as its position among its
		/// siblings. Only a character that sits directly inside a text run can move; otherwise the
		/// result is empty.
		/// </summary>
		private Maybe<ISyntaxNodePath> GetNextCharacter(ISyntaxNodePath path)
		{
			if (path.Current.Annotation is not TextCharacterAnnotation characterAnnotation)
				return Maybe<ISyntaxNodePath>.Empty;
			if (path.Parent.HasValue is false || path.Parent.Value.Current.Annotation is not TextRunAnnotation textRunAnnotation)
				return Maybe<ISyntaxNodePath>.Empty;
			var parentPath = path.Parent.Value;
			var siblings = parentPath.Current.Children;
			// When the character is not the last in its run, it moves within the run: for example,
			// Index 2 in a run of 5 children moves to the child at 3.
			if (characterAnnotation.Index < (siblings.Count - 1))
				return new Maybe<ISyntaxNodePath>(parentPath.Append(siblings[characterAnnotation.Index + 1]));
			// At the end of a run, it moves only if the run sits in a paragraph. The paragraph's
			// last run ends the search rather than crossing into another paragraph.
			if (parentPath.Parent.HasValue && parentPath.Parent.Value.Current.Annotation is TextParagraphAnnotation)
			{
				var grandParentPath = parentPath.Parent.Value;
				var textParagraphSiblings = grandParentPath.Current.Children;
				if (textRunAnnotation.Index == (textParagraphSiblings.Count - 1))
					return Maybe<ISyntaxNodePath>.Empty;
				var newRun = textParagraphSiblings[textRunAnnotation.Index + 1];
				// Moves to the first child of the following run, so runs "abc" and "def" read as
				// the single word "abcdef".
				return new Maybe<ISyntaxNodePath>(grandParentPath.Append(newRun).Append(newRun.Children[0]));
			}
			return Maybe<ISyntaxNodePath>.Empty;
		}
		/// <summary>
		/// Collects the characters after the node until whitespace, a non-character node or the end
		/// of the paragraph. The node's own character is not included.
		/// </summary>
		private string GetNextChars(ISyntaxNodePath path)
		{
			string result = string.Empty;
			if (path.Current.Annotation is TextCharacterAnnotation)
			{
				var next = GetNextCharacter(path);
				while (next.HasValue)
				{
					var nextCharAnnotation = next.Value.Current.Annotation as TextCharacterAnnotation;
					if (nextCharAnnotation == null || Char.IsWhiteSpace(nextCharAnnotation.Character))
						break;
					result += nextCharAnnotation.Character;
					next = GetNextCharacter(next.Value);
				}
			}
			return result;
		}
		/// <summary>
		/// Mirrors GetNextCharacter. When stepping back into the previous run it takes that run's
		/// last child, and an empty previous run stops the walk instead of being skipped.
		/// </summary>
		private Maybe<ISyntaxNodePath> GetPreviousCharacter(ISyntaxNodePath path)
		{
			if (path.Current.Annotation is not TextCharacterAnnotation characterAnnotation)
				return Maybe<ISyntaxNodePath>.Empty;
			if (path.Parent.HasValue is false || path.Parent.Value.Current.Annotation is not TextRunAnnotation textRunAnnotation)
				return Maybe<ISyntaxNodePath>.Empty;
			var parentTextRunPath = path.Parent.Value;
			if (characterAnnotation.Index > 0)
				return new Maybe<ISyntaxNodePath>(parentTextRunPath.Append(parentTextRunPath.Current.Children[characterAnnotation.Index - 1]));
			if (parentTextRunPath.Parent.HasValue && parentTextRunPath.Parent.Value.Current.Annotation is TextParagraphAnnotation)
			{
				if (textRunAnnotation.Index == 0) return Maybe<ISyntaxNodePath>.Empty;
				else
				{
					var textParagraphPath = parentTextRunPath.Parent.Value;
					var previousTextRun = textParagraphPath.Current.Children[textRunAnnotation.Index - 1];
					var l = previousTextRun.Children.Count;
					if (l > 0) return new Maybe<ISyntaxNodePath>(textParagraphPath.Append(previousTextRun).Append(previousTextRun.Children[l - 1]));
				}
			}
			return Maybe<ISyntaxNodePath>.Empty;
		}
		private string GetPreviousChars(ISyntaxNodePath path)
		{
			string result = string.Empty;
			if (path.Current.Annotation is TextCharacterAnnotation)
			{
				var previous = GetPreviousCharacter(path);
				while (previous.HasValue)
				{
					var previousCharAnnotation = previous.Value.Current.Annotation as TextCharacterAnnotation;
					if (previousCharAnnotation == null || Char.IsWhiteSpace(previousCharAnnotation.Character))
						break;
					// Each character is prepended so the result reads left to right: with "abc"
					// before the node, the result grows as "c", "bc", then "abc".
					result = previousCharAnnotation.Character + result;
					previous = GetPreviousCharacter(previous.Value);
				}
			}
			return result;
		}
		/// <summary>
		/// For the text "one two" with the node on "w", this yields "t" + "w" + "o" = "two".
		/// </summary>
		private string GetWord(ISyntaxNodePath path)
		{
			if (path.Current.Annotation is TextCharacterAnnotation annotation)
			{
				return GetPreviousChars(path)
					+ annotation.Character
					+ GetNextChars(path);
			}
			return string.Empty;
		}
		public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
		{
			// Non-character nodes are rejected before any word is built. The operator decides how
			// the stored text and the word are compared.
			return path.Current.Annotation is TextCharacterAnnotation && _operator.Matches(_text, GetWord(path), StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
