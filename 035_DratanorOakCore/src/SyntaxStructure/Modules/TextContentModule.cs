/*
 * Provides text-navigation and number helpers over a syntax tree in which characters are children
 * of paragraphs and paragraphs are children of a container. GetNextCharacter and
 * GetPreviousCharacter step one character at a time, crossing into neighbouring paragraphs, and
 * stop at any node not annotated as a text character. Word extraction walks backward with
 * GetPreviousCharacter to find the start of a word, then forward with GetNextCharacter, collecting
 * characters until a break. The number helpers keep only Text items that consist of a single
 * NumberRun, then pick a format or sum the values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class TextContentModule {
    
    /// <summary>
    /// Returns the format of the first run, or null when the sequence is empty.
    /// </summary>
    public static ICompositeNumberFormat? FirstNumberFormat(IEnumerable<NumberRun> source) =>
        source.Select(x => x.Number.CompositeFormat).FirstOrDefault();

    /// <summary>
    /// Text items that are not exactly one NumberRun inline are filtered out before the first
    /// format is taken.
    /// </summary>
    public static ICompositeNumberFormat? FirstNumberFormat(this IEnumerable<Text> source) =>
        FirstNumberFormat(source.Select(x => x.IsSingleInline<NumberRun>(out var run) ? run : null).OfType<NumberRun>());

    /// <summary>
    /// Returns null rather than skipping ahead when the neighbouring node is not a text character.
    /// At the end of a paragraph, it continues into the next non-empty paragraph of the container.
    /// </summary>
    public static ISyntaxNodePath? GetNextCharacter(this ISyntaxNodePath path) {
        if (path.Parent == null)
            return null;

        var paragraph = path.Parent;

        // Try to move to the next character within the same paragraph
        if (path.Index < paragraph.Current.Children.Count - 1) {
            var nextPath = paragraph.Traverse(path.Index + 1);
            return nextPath.Current.Annotation is TextCharacterAnnotation ? nextPath : null;
        }

        // We're at the end of the current paragraph, move to the next paragraph
        var container = paragraph.Parent;
        // After the branch above, the index is at least the last child index. So this rejects an
        // index past the end, and a paragraph that is already the last in its container.
        if (container == null || path.Index != paragraph.Current.Children.Count - 1 ||
            paragraph.Index >= container.Current.Children.Count - 1)
            return null;

        // Empty paragraphs are skipped. The first non-empty one decides the result: if its first
        // child is not a character, the search ends with null instead of looking further.
        for (var i = paragraph.Index + 1; i < container.Current.Children.Count; i++) {
            var nextParagraphPath = container.Traverse(i);
            if (nextParagraphPath.Current.Children.Count <= 0)
                continue;

            var firstCharPath = nextParagraphPath.Traverse(0);
            return firstCharPath.Current.Annotation is TextCharacterAnnotation ? firstCharPath : null;
        }

        return null;
    }

    /// <summary>
    /// Mirror of GetNextCharacter: it moves left within the paragraph, or to the last child of the
    /// nearest non-empty preceding paragraph.
    /// </summary>
    public static ISyntaxNodePath? GetPreviousCharacter(this ISyntaxNodePath path) {
        if (path.Parent == null)
            return null;

        var paragraph = path.Parent;

        // Try to move to the previous character within the same paragraph
        if (path.Index > 0) {
            var prev = paragraph.Traverse(path.Index - 1);
            return prev.Current.Annotation is TextCharacterAnnotation ? prev : null;
        }

        // We're at the start of the current paragraph, move to the previous paragraph
        var container = paragraph.Parent;
        if (container == null || path.Index != 0 || paragraph.Index <= 0) 
            return null;
        
        for (var i = paragraph.Index - 1; i >= 0; i--) {
            var prevParagraphPath = container.Traverse(i);
            if (prevParagraphPath.Current.Children.Count <= 0)
                continue;

            var lastCharPath = prevParagraphPath.Traverse(prevParagraphPath.Current.Children.Count - 1);
            return lastCharPath.Current.Annotation is TextCharacterAnnotation ? lastCharPath : null;
        }

        return null;
    }

    /// <summary>
    /// Yields null for non-character nodes, and also when the computed start is not a valid
    /// word-start character, such as a space.
    /// </summary>
    public static string? GetWordAt(this ISyntaxNodePath path, bool includePairedPunctuation) {
        return path.Current.Annotation is TextCharacterAnnotation 
            ? GetWordStartingFrom(GetStartOfWordAt(path, includePairedPunctuation), includePairedPunctuation) 
            : null;
    }

    /// <summary>
    /// Groups runs by format and returns the key of the first group produced by MaxByFast over
    /// group sizes. It yields null when nothing is produced.
    /// </summary>
    public static ICompositeNumberFormat? MostCommonNumberFormat(IEnumerable<NumberRun> numberRuns) => 
        numberRuns
            .GroupBy(x => x.Number.CompositeFormat)
            .MaxByFast(x => x.Count())
            .Select(x => x.Key)
            .FirstOrDefault();

    public static ICompositeNumberFormat? MostCommonNumberFormat(IEnumerable<Text> texts) => 
        MostCommonNumberFormat(texts
            .Select(x => x.AsSingleInline<NumberRun>())
            .ExceptNulls());
    
    /// <summary>
    /// The source is wrapped once because it is enumerated twice, by the format callback and by the
    /// sum. A null format from the callback falls back to CompositeNumberFormat.Default. The result
    /// has an empty style and is null whenever NullableSum yields null.
    /// </summary>
    public static NumberRun? SumValues(IEnumerable<NumberRun> source, Func<IEnumerable<NumberRun>, ICompositeNumberFormat?> GetNumberFormat) {
        // ReSharper disable PossibleMultipleEnumeration
        var sources = source.Memoize();

        var format = GetNumberFormat(sources) ?? CompositeNumberFormat.Default;
        var sum = sources.Select(x => (double?)x.Number.Value).NullableSum();

        return sum != null
            ? new NumberRun(new Number(sum.Value, format), TextStyle.Empty)
            : null;
        
        // ReSharper restore PossibleMultipleEnumeration
    }

    public static NumberRun? SumValues(IEnumerable<Text> source, Func<IEnumerable<NumberRun>, ICompositeNumberFormat?> GetNumberFormat) =>
        SumValues(source.Select(x => x.IsSingleInline<NumberRun>(out var run) ? run : null).OfType<NumberRun>(), GetNumberFormat);
    
    /// <summary>
    /// Returns the path unchanged for non-characters and break characters. A connector (apostrophe,
    /// hyphen, dash or connector punctuation) not followed by a word-start character also counts as
    /// its own start.
    /// </summary>
    private static ISyntaxNodePath? GetStartOfWordAt(ISyntaxNodePath path, bool includePairedPunctuation) {
        if (path.Current.Annotation is not TextCharacterAnnotation charaAnnotation)
            return path;
        
        var category = char.GetUnicodeCategory(charaAnnotation.Character);

        // Check if we're already at a word boundary
        if (IsWordBreakCharacter(charaAnnotation.Character, category, includePairedPunctuation)) 
            return path;

        // Check if we actually have a word to extract
        if (IsSpecialConnectorCharacter(charaAnnotation.Character, category) &&
            !(GetNextCharacter(path) is { } nextPath &&
              nextPath.Current.Annotation is TextCharacterAnnotation nextChar &&
              IsWordStartCharacter(nextChar.Character, includePairedPunctuation))) 
            return path;

        var start = path;
        
        // Connectors are walked over but never become the start, so the start always lands on a
        // strong character. For "re-do" at 'd', the loop passes '-', then 'e' and 'r', and stops
        // at the space before them, giving 'r'.
        for (var prev = GetPreviousCharacter(path); 
             prev != null && prev.Current.Annotation is TextCharacterAnnotation prevChara; 
             prev = GetPreviousCharacter(prev)) {
            
            var c = prevChara.Character;
            var cat = char.GetUnicodeCategory(c);

            if (IsWordBreakCharacter(c, cat, includePairedPunctuation)) 
                break;

            if (!IsSpecialConnectorCharacter(c, cat))
                start = prev;
        }

        return start;
    }

    /// <summary>
    /// Reads forward from the start until a break character, then drops any trailing connectors.
    /// </summary>
    private static string? GetWordStartingFrom(ISyntaxNodePath? path, bool includePairedPunctuation) {
        if (path?.Current.Annotation is not TextCharacterAnnotation charAnnotation)
            return null;

        if (!IsWordStartCharacter(charAnnotation.Character, includePairedPunctuation))
            return null;
        
        var sb = new StringBuilder();
        sb.Append(charAnnotation.Character);
        
        // Length of the prefix ending at the last non-connector character. It starts at 1 to keep
        // the first character. For "well- ", the loop appends 'e', 'l', 'l' and '-', then stops at
        // the space; the index stays 4, so "well" is returned.
        var lastStrongIndex = 1;

        for (var next = GetNextCharacter(path); 
             next != null && next.Current.Annotation is TextCharacterAnnotation nextChara; 
             next = GetNextCharacter(next)) {
            
            var c = nextChara.Character;
            var cat = char.GetUnicodeCategory(c);

            if (IsWordBreakCharacter(c, cat, includePairedPunctuation)) 
                break;

            sb.Append(c);

            // Only update lastStrongIndex for "strong" alphanumeric/standard characters
            if (!IsSpecialConnectorCharacter(c, cat))
                lastStrongIndex = sb.Length;
        }

        return sb.ToString(0, lastStrongIndex);
    }
    
    /// <summary>
    /// The apostrophe is listed explicitly because its Unicode category is OtherPunctuation, not
    /// one of the two categories checked here.
    /// </summary>
    private static bool IsSpecialConnectorCharacter(char c, UnicodeCategory category) =>
        c == '\'' || c == '-' || 
        category == UnicodeCategory.DashPunctuation || 
        category == UnicodeCategory.ConnectorPunctuation;

    /// <summary>
    /// '%' and '#' never break a word. Open and close punctuation continue a word only when
    /// includePairedPunctuation is set; every other category outside letters, digits, connectors
    /// and dashes breaks it.
    /// </summary>
    private static bool IsWordBreakCharacter(char c, UnicodeCategory category, bool includePairedPunctuation) {
        if (c is '\'' or '-' or '%' or '#')
            return false;

        return category switch {
            UnicodeCategory.UppercaseLetter or 
                UnicodeCategory.LowercaseLetter or 
                UnicodeCategory.TitlecaseLetter or 
                UnicodeCategory.DecimalDigitNumber or 
                UnicodeCategory.ConnectorPunctuation or 
                UnicodeCategory.DashPunctuation => false,
            
            UnicodeCategory.OpenPunctuation or UnicodeCategory.ClosePunctuation when includePairedPunctuation => false,
            
            _ => true
        };
    }

    /// <summary>
    /// '%' and '#' may start a word even though their category would not allow it. Connectors are
    /// not valid word starts.
    /// </summary>
    private static bool IsWordStartCharacter(char c, bool includePairedPunctuation) => 
        c is '%' or '#' || IsWordStartCharacter(char.GetUnicodeCategory(c), includePairedPunctuation);

    private static bool IsWordStartCharacter(UnicodeCategory category, bool includePairedPunctuation) => 
        category switch {
            UnicodeCategory.UppercaseLetter or 
                UnicodeCategory.LowercaseLetter or 
                UnicodeCategory.TitlecaseLetter or
                UnicodeCategory.DecimalDigitNumber  => true,
            
            UnicodeCategory.OpenPunctuation or UnicodeCategory.ClosePunctuation when includePairedPunctuation => true,

            _ => false
        };
}
