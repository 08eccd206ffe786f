using System.Globalization;
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.NumberFormatting;

/// <summary>
/// Represents a number format preset that encapsulates a predefined composite number format.
/// </summary>
/// <remarks>The <see cref="NumberFormatPreset"/> class provides a way to define and manage a named
/// number format along with its pattern, which specifies how numbers should be formatted as strings. It is a sealed
/// class, meaning it cannot be inherited, and is primarily used to standardize and simplify number formatting
/// operations across the application.</remarks>
public sealed class NumberFormatPreset : INumberFormatPreset
{
  private static readonly ExcelNumberFormatParser s_numberFormatParser = new();

  /// <summary>
  /// The preview pattern falls back to the main pattern, so both formats are parsed from the same
  /// string when none is given.
  /// </summary>
  public NumberFormatPreset(string name, string pattern, string? previewPattern = null)
  {
    Name = name;
    Pattern = pattern;
    PreviewPattern = previewPattern ?? pattern;
    // Both formats are fixed using the current culture at construction; later culture changes do
    // not affect an existing preset.
    var formatMetadata = s_numberFormatParser.Parse(Pattern);
    var localizationInfo = NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture);
    NumberFormat = ExcelNumberFormatConverter.CreateFromExcelFormat(formatMetadata, localizationInfo);

    var referenceFormatMetadata = s_numberFormatParser.Parse(PreviewPattern);
    var referenceLocalizationInfo = NumberFormatLocalizationInfo.FromCulture(CultureInfo.CurrentCulture);
    PreviewNumberFormat = ExcelNumberFormatConverter.CreateFromExcelFormat(referenceFormatMetadata, referenceLocalizationInfo);
  }

  /// <summary>
  /// Gets the name of the number format preset.
  /// </summary>
  public string? Name { get; }

  /// <summary>
  /// Gets the number format associated with this instance.
  /// </summary>
  public ICompositeNumberFormat NumberFormat { get; }

  /// <summary>
  /// Gets the underlying representation of the number format associated with this instance.
  /// </summary>
  public INumberFormatValue NumberFormatValue => new ActualNumberFormatValue(NumberFormat);

  /// <summary>
  /// Gets the string pattern that defines the format of numbers.
  /// </summary>
  public string Pattern { get; }

  /// <summary>
  /// Gets the preview number format associated with this instance, used for displaying a preview of the number format.
  /// </summary>
  public ICompositeNumberFormat PreviewNumberFormat { get; }

  /// <summary>
  /// Gets the preview pattern associated with this instance, used for displaying a preview of the number format.
  /// </summary>
  public string PreviewPattern { get; }

  /// <summary>
  /// A named preset can equal a custom preset that holds the same composite format, which matches
  /// CompositeNumberFormatPreset.Equals in the other direction.
  /// </summary>
  public bool Equals(INumberFormatPreset? other)
  {
    if (other is NumberFormatPreset actualNumber) return Equals(actualNumber);
    if (other is CompositeNumberFormatPreset compositeNumber) return compositeNumber.NumberFormat.Equals(NumberFormat);
    return false;
  }

  /// <summary>
  /// Equality compares only NumberFormat; name, pattern text and preview format are ignored, so two
  /// names for one format are equal.
  /// </summary>
  public bool Equals(NumberFormatPreset? other)
  {
    if (ReferenceEquals(this, other)) return true;
    if (other is null) return false;

    if (other is NumberFormatPreset actualNumberFormatPreset) return actualNumberFormatPreset.NumberFormat.Equals(NumberFormat);
    else return false;
  }

  public override bool Equals(object? obj)
  {
    return Equals(obj as INumberFormatPreset);
  }

  /// <summary>
  /// A constant hash is needed because a named and a custom preset can compare equal and must hash
  /// alike.
  /// </summary>
  public override int GetHashCode()
  {
    return -867387831;
  }

  /// <summary>
  /// This is an exact ordinal, case-sensitive text match on the pattern, unlike Equals, which
  /// compares parsed formats.
  /// </summary>
  public bool IsFormatSame(string formatString)
  {
    return Pattern.Equals(formatString);
  }

  /// <summary>
  /// Renders with the preview format, which may differ from the format applied to cells.
  /// </summary>
  public string? Preview(double value)
  {
    return NumberTextRenderer.Render(new(value, PreviewNumberFormat));
  }
}
