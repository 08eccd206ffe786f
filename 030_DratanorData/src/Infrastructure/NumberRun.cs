using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Runtime;
using Dratanor.Data.TextRendering;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// A number value as inline
/// </summary>
/// <param name="Number">The number value</param>
/// <param name="TextStyle">The text style used to display the number</param>
public sealed record NumberRun(Number Number, TextStyle TextStyle) : IInline, ITextContentV1
{
    /// <summary>
    /// A run with no style of its own.
    /// </summary>
    public NumberRun(Number number)
        : this(number, TextStyle.Empty)
    {
    }

    public bool IsDataEqual(IInline? other, ContentConfig config)
    {
        return other is NumberRun run && IsDataEqual(run, config);
    }
    
    public bool IsDataEqual(NumberRun? other, ContentConfig config)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The style is checked first; a style mismatch fails even when the numbers match.
        if (!TextStyle.IsDataEqual(other.TextStyle, config))
        {
            return false;
        }

        // With RenderedValue set, only the displayed text is compared. For example, 1.004 and 1.0
        // shown with two decimals both render as "1.00" and compare equal, whatever the Value flag
        // says.
        if (config.HasFlag(ContentConfig.RenderedValue))
        {
            // The rendering uses the current culture, so this result can change with the culture
            // of the thread.
            return ToPlainText() == other.ToPlainText();
        }

        return Number.IsDataEqual(other.Number, config);
    }
    
    /// <summary>
    /// Converts the <see cref="Number"/> to a string using the culture from <see cref="global::System.Globalization.CultureInfo.CurrentCulture"/>.
    /// </summary>
    /// <returns>A string</returns>
    public string ToPlainText()
    {
        return NumberTextRenderer.Render(Number);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return $"{nameof(NumberRun)} : {Number.Value}";
    }

    /// <summary>
    /// Use the passed in localization info to compute a new <see cref="NumberRun"/> instance.
    /// The underlying <see cref="Number.Value"/> remains unchanged.
    /// </summary>
    public NumberRun WithLocalizationInfo(LocalizationInfo localizationInfo)
    {
        return WithNumberFormat(Number.CompositeFormat.WithLocalizationInfo(localizationInfo.NumberFormatLocalizationInfo));
    }

    /// <summary>
    /// Use the passed in number format to compute a new <see cref="NumberRun"/> instance.
    /// The underlying <see cref="Number.Value"/> remains unchanged.
    /// </summary>
    public NumberRun WithNumberFormat(ICompositeNumberFormat format)
    {
        ArgumentNullException.ThrowIfNull(format);
        
        // This is a reference or operator comparison on the format. When it succeeds, the same
        // instance is returned and no new object is made.
        if (Number.CompositeFormat == format)
        {
            return this;
        }

        return this with
        {
            Number = new Number(Number.Value, format)
        };
    }

    /// <inheritdoc/>
    public IInline WithTextStyle(TextStyle textStyle)
    {
        return this with {TextStyle = textStyle};
    }

    /// <summary>
    /// Serializing a <see cref="NumberRun"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<NumberRun>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<Number>(0, nameof(Number));
            RegisterMember<TextStyle>(1, nameof(TextStyle));
        }
    }
}
