/*
 * Turns table selections, selector matches or raw text values into equality criteria that test
 * either numbers or strings, and derives display hints from each criterion. GenerateForSelection
 * and GenerateForSelector first resolve nodes and then pass them with the package to
 * GenerateForNodes. GenerateForValues drops empty texts, removes duplicates and converts each
 * remaining text through GenerateForValue. SuggestColor, SuggestColorSequential and SuggestIcon
 * all call GetSpecialMeaning first. A recognised word or the number 0 or 1 gets a fixed colour or
 * icon; any other value falls back to a hash-derived hue, a cycling theme accent or a default
 * icon.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Cryptography;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Calculation;

public static partial class CalculatedValueCriteria
{
    public static ImmutableArray<ICalculatedValueCriteria> GenerateForSelection(TableObjectSelectionResult selectionResult, ISelectionResultInspector selectionInspector)
    {
        var package = selectionResult.TableObjectResult.Package;
        var selectedNodes = selectionInspector.GetSelectedNodes(selectionResult);
        return GenerateForNodes(package, selectedNodes);
    }

    public static ImmutableArray<ICalculatedValueCriteria> GenerateForSelector(ISyntaxPackageResult package, ISyntaxNodeSelector selector)
    {
        var nodes = package.FindBySelector(selector);
        return GenerateForNodes(package, nodes);
    }

    /// <summary>
    /// A text counts as numeric only when it holds exactly one inline and that inline is a number
    /// run. A text that mixes a number with other inlines is compared as plain text instead.
    /// </summary>
    public static ICalculatedValueCriteria GenerateForValue(Text text)
    {
        if (text.IsSingleInline(out var inline) &&
            inline is NumberRun { Number.Value: var numberValue })
        {
            return new CalculatedValueCriteriaNumber(NumberValueFilterOperator.Equals, numberValue);
        }

        return new CalculatedValueCriteriaString(StringComparisonOperator.Equals, text.ToPlainText());
    }

    /// <summary>
    /// Duplicates are judged by TextContentEqualityComparer, so two numbers within IsCloseTo of
    /// each other collapse to one criterion. Distinct keeps the first of them.
    /// </summary>
    public static ImmutableArray<ICalculatedValueCriteria> GenerateForValues(IEnumerable<Text> values)
    {
        return values
            .Where(x => !x.IsEmpty)
            .Distinct(new TextContentEqualityComparer())
            .Select(GenerateForValue)
            .ToImmutableArray();
    }

    public static SpecialMeaning GetSpecialMeaning(this ICalculatedValueCriteria criteria)
    {
        switch (criteria)
        {
            case CalculatedValueCriteriaString { Text: var stringValue }:
                // Matching ignores case but needs the whole string to match, with no trimming.
                // "YES" gives Success, while " yes" gives None.
                switch (stringValue.ToLowerInvariant())
                {
                    case "completed":
                    case "complete":
                    case "success":
                    case "done":
                    case "true":
                    case "yes":
                    case "ja":
                    case "ok":
                    case "1":
                        return SpecialMeaning.Success;
                    case "nei":
                    case "no":
                    case "not completed":
                    case "false":
                    case "0":
                        return SpecialMeaning.Negative;
                    case "on track":
                    case "green":
                    case "on schedule":
                        return SpecialMeaning.OnTrack;
                    case "delayed":
                    case "orange":
                    case "behind schedule":
                        return SpecialMeaning.Delayed;
                    case "critical":
                    case "red":
                    case "critically delayed":
                        return SpecialMeaning.Critical;
                }

                break;
            case CalculatedValueCriteriaNumber { Value: var numberValue }:
                switch (numberValue)
                {
                    // Only exact 0 and 1 count, so 0.5 gives None. A string "1" and the number 1
                    // both give Success.
                    case 0d:
                        return SpecialMeaning.Negative;
                    case 1d:
                        return SpecialMeaning.Success;
                }

                break;
        }
        return SpecialMeaning.None;
    }
    
    public static IColorPointer SuggestColor(this ICalculatedValueCriteria criteria)
    {
        var specialMeaningColor = SuggestSpecialMeaningColor(criteria.GetSpecialMeaning());
        if (specialMeaningColor is not NoneColorPointer)
        {
            return specialMeaningColor;
        }

        // Any criteria type other than these two throws here, but only after GetSpecialMeaning has
        // returned None.
        var valueBytes = criteria switch
        {
            CalculatedValueCriteriaString stringCriteria => System.Text.Encoding.UTF8.GetBytes(stringCriteria.Text),
            CalculatedValueCriteriaNumber numberCriteria => BitConverter.GetBytes(numberCriteria.Value),
            _ => throw new NotSupportedException()
        };

        valueBytes = new MurmurHash3().ComputeHash(valueBytes);
        // The first four bytes of the hash become a signed int, so the remainder can run from -359
        // to 359. For example, -725 % 360 gives -5.
        var hue = (double)(BitConverter.ToInt32(valueBytes) % 360);

        var hsv = new HsvColor(hue, 0.7, 0.7);
        return ColorPointer.FromColor(hsv.ToRgbColor());
    }
    
    public static IColorPointer SuggestColorSequential(this ICalculatedValueCriteria criteria, int sequenceIndex)
    {
        var specialMeaningColor = SuggestSpecialMeaningColor(criteria.GetSpecialMeaning());
        if (specialMeaningColor is not NoneColorPointer)
        {
            return specialMeaningColor;
        }

        // This counts the accent slots from Accent1 to Accent6, ends included. If the six slots
        // are consecutive, a sequenceIndex of 7 gives 7 % 6 = 1, which is Accent2.
        var sequenceLength = ThemeBaseIndex.Accent6 - ThemeBaseIndex.Accent1 + 1;
        var start = ThemeBaseIndex.Accent1;
        return new PageColorPointer(start + (sequenceIndex % sequenceLength), ThemeVariationIndex.BaseColor);
    }

    public static IconKey SuggestIcon(this ICalculatedValueCriteria criteria)
    {
        // OnTrack, Delayed and Critical share one icon, so only the colour from
        // SuggestSpecialMeaningColor tells them apart.
        return criteria.GetSpecialMeaning() switch
        {
            SpecialMeaning.Success => IconKey.FromIndex(5),
            SpecialMeaning.Negative => IconKey.FromIndex(7),
            SpecialMeaning.OnTrack => IconKey.FromIndex(145),
            SpecialMeaning.Delayed => IconKey.FromIndex(145),
            SpecialMeaning.Critical => IconKey.FromIndex(145),
            _ => IconKey.FromIndex(55)
        };
    }
    
    /// <summary>
    /// A NoneColorPointer is the "no special colour" result that the suggest methods test for
    /// before falling back. Success follows the theme's first accent, while the other meanings use
    /// fixed RGB values.
    /// </summary>
    public static IColorPointer SuggestSpecialMeaningColor(SpecialMeaning meaning)
    {
        return meaning switch
        {
            SpecialMeaning.Success => new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor),
            SpecialMeaning.Negative => ColorPointer.FromRgb(0x6f, 0x6f, 0x6f),
            SpecialMeaning.OnTrack => ColorPointer.FromRgb(0x1f, 0x9d, 0x55),
            SpecialMeaning.Delayed => ColorPointer.FromRgb(0xff, 0xbe, 0x70),
            SpecialMeaning.Critical => ColorPointer.FromRgb(0xff, 0x67, 0x6d),
            _ => new NoneColorPointer()
        };
    }

    public enum SpecialMeaning
    {
        None,
        Success,
        Negative,
        OnTrack,
        Delayed,
        Critical,
    }
    
    private class TextContentEqualityComparer : IEqualityComparer<Text>
    {
        public bool Equals(Text? x, Text? y)
        {
            if (x is null || y is null)
            {
                // Two nulls are equal, and a null is never equal to a non-null.
                return x is null && y is null;
            }
            
            // The tolerance comparison applies only when both sides are single number runs. A
            // number run against a plain-text "5" is compared by plain text.
            if (x.IsSingleInline<NumberRun>(out var xNum) && y.IsSingleInline<NumberRun>(out var yNum))
            {
                return xNum.Number.Value.IsCloseTo(yNum.Number.Value);
            }

            return x.ToPlainText() == y.ToPlainText();
        }

        /// <summary>
        /// The hash looks only at the number of blocks and at the kind and length of the first
        /// block, not at its content. Two single-paragraph numbers with one inline each therefore
        /// always share a hash, and Equals then applies the tolerance test to them.
        /// </summary>
        public int GetHashCode(Text obj)
        {
            var length = obj.Blocks.Length;
            if (length is 0) { return 0; }
            
            var secondPart = obj.Blocks[0] switch
            {
                Paragraph p => ("p", p.Inlines.Length),
                ListBlock b => ("b", b.Items.Length),
                _ => ("u", 0)
            };

            return HashCode.Combine(length, secondPart.Item1, secondPart.Item2);
        }
    }
}
