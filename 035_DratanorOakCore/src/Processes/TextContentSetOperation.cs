/*
 * Pairs edited rich text with flags that record which text style properties an edit explicitly
 * applied. FromUpdatedValue runs one pass per property: foreground color, font size, bold, italic
 * and underline. Each pass reads that property from every inline of the original text and of the
 * running updated text, and fills the inlines that have no value from an outside style. Each pass
 * takes the previous pass's text as input but always compares against the untouched original.
 * IsChanged reports a change when any flag is set or when the content differs from the original.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

public record TextContentSetOperation(
    Text Content,
    TextStyleSetMode TextStyleSetMode
)
{
    public bool IsChanged(Text original)
    {
        // An applied style counts as a change even when the text data compares equal to the
        // original.
        if (TextStyleSetMode.AnyApplication) return true;
        return !Content.IsDataEqual(original, ContentConfig.All);
    }

    private static IEnumerable<TextStyle> GetTextStyles(IBlock block)
    {
        // Only paragraphs and lists are handled. A list item's blocks go back through this switch,
        // so nested lists are walked to every inline.
        return block switch
        {
            Paragraph paragraph => GetTextStyles(paragraph),
            ListBlock listBlock => GetTextStyles(listBlock),
            _ => throw new NotSupportedException($"Unsupported block type: [{block?.GetType().ToString() ?? "<null>"}]")
        };
    }
    
    private static IEnumerable<TextStyle> GetTextStyles(Paragraph paragraph)
    {
        return paragraph.Inlines.Select(GetTextStyle);
    }

    private static IEnumerable<TextStyle> GetTextStyles(ListBlock listBlock)
    {
        return listBlock.Items.SelectMany(x => x.Blocks).SelectMany(GetTextStyles);
    }

    private static TextStyle GetTextStyle(IInline inline) => inline.TextStyle;

    private static IEnumerable<TextStyle> GetTextStyles(Text content)
    {
        return content.Blocks.SelectMany(GetTextStyles);
    }
    
    private static IEnumerable<T> GetTextStyleValues<T>(Text content, Func<TextStyle, T> getter)
    {
        return GetTextStyles(content).Select(getter);
    }

    public static TextContentSetOperation FromUpdatedValue(
        Text original,
        Text updatedValue,
        TextStyle textStyle)
    {
        static (Text Text, bool AnyChange) FigureOutSetMode<T>(
            Text originalContent,
            Text updatedContent,
            TextStyle externalStyle,
            Func<TextStyle, T> getter,
            Func<TextStyle, T, TextStyle> setter)
        {
            // All returns true on an empty sequence, so an original with no inlines counts as
            // having this property unset everywhere.
            var allAreNull = GetTextStyleValues(originalContent, getter).All(x => x is null);
            var values = GetTextStyleValues(updatedContent, getter);
            // If the property is set nowhere in either text, the updated text passes through
            // untouched and the flag stays false.
            if (allAreNull && values.All(x => x is null))
                return (updatedContent, false); // reset back to null
            
            // Inlines that set the property keep their value, and only inlines where it is null
            // take the outside style's value. For example, if the original has bold unset
            // everywhere and the updated text has one inline with bold true and one with bold
            // null, the null inline gets the outside style's bold value and the flag is true.
            var transform = updatedContent.TransformStyle(
                x => getter(x) is not null
                    ? x
                    : setter(x, getter(externalStyle))
            );
            return (transform, true);
        }

        // The five passes chain their text through updatedValue2 to updatedValue6, so every
        // property's filled values end up in the final content.
        var (updatedValue2, foregroundChanged) = FigureOutSetMode(
            original,
            updatedValue,
            textStyle,
            x => x.ForegroundColor,
            (x, v) => x.WithForegroundColor(v)
        );
        var (updatedValue3, fontSizeChanged) = FigureOutSetMode(
            original,
            updatedValue2,
            textStyle,
            x => x.FontSize,
            (x, v) => x.WithFontSize(v)
        );
        var (updatedValue4, boldChanged) = FigureOutSetMode(
            original,
            updatedValue3,
            textStyle,
            x => x.IsBold,
            (x, v) => x.WithIsBold(v)
        );
        var (updatedValue5, italicChanged) = FigureOutSetMode(
            original,
            updatedValue4,
            textStyle,
            x => x.IsItalic,
            (x, v) => x.WithIsItalic(v)
        );
        var (updatedValue6, underlineChanged) = FigureOutSetMode(
            original,
            updatedValue5,
            textStyle,
            x => x.IsUnderline,
            (x, v) => x.WithUnderline(v)
        );

        // Flag order must match the TextStyleSetMode constructor: color, size, weight (bold),
        // style (italic), underline.
        return new TextContentSetOperation(
            updatedValue6, 
            new TextStyleSetMode(
                foregroundChanged,
                fontSizeChanged,
                boldChanged,
                italicChanged,
                underlineChanged
                ));
    }

    /// <summary>
    /// Keeps the original content and sets no flags, so only a content difference can make
    /// IsChanged true.
    /// </summary>
    public static TextContentSetOperation Initial(Text original) => new TextContentSetOperation(
        original,
        new TextStyleSetMode(false, false,
            false, false, false)
    );
}
