using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.NumberFormatting;

/// <summary>
/// Represents a number format preset that encapsulates a predefined composite number format.
/// </summary>
/// <remarks>The <see cref="CompositeNumberFormatPreset"/> class provides a way to define and manage a named
/// number format along with its pattern, which specifies how numbers should be formatted as strings. It is a sealed
/// class, meaning it cannot be inherited, and is primarily used to standardize and simplify number formatting
/// operations across the application.</remarks>
public sealed class CompositeNumberFormatPreset : INumberFormatPreset
{
  private static readonly CompositeNumberFormatParser s_compositeNumberFormatParser = new();

  public CompositeNumberFormatPreset(CompositeNumberFormat compositeNumberFormat)
  {
    NumberFormat = compositeNumberFormat;
  }



  /// <summary>
  /// Gets the name of the number format preset.
  /// </summary>
  public string? Name => "Custom";

  /// <summary>
  /// Gets the number format associated with this instance.
  /// </summary>
  public CompositeNumberFormat NumberFormat { get; }

  /// <summary>
  /// Gets the underlying representation of the number format associated with this instance.
  /// </summary>
  public INumberFormatValue NumberFormatValue => new ActualNumberFormatValue(NumberFormat);

  /// <summary>
  /// The pattern is rebuilt from the format on each call rather than cached.
  /// </summary>
  public string Pattern => s_compositeNumberFormatParser.ToFormatString(NumberFormat);

  /// <summary>
  /// Two custom presets are equal when their composite formats are equal, whatever the instances
  /// are.
  /// </summary>
  public bool Equals(CompositeNumberFormatPreset? other)
  {
    if (ReferenceEquals(this, other)) return true;
    if (other is null) return false;

    if (other is CompositeNumberFormatPreset fromDataDefaultNumberFormatPreset) return fromDataDefaultNumberFormatPreset.NumberFormat.Equals(NumberFormat);
    else return false;
  }

  /// <summary>
  /// Determines whether this instance is equal to the specified <see cref="INumberFormatPreset"/> object.
  /// </summary>
  /// <remarks>For <see cref="CompositeNumberFormatPreset"/> instances, equality is determined by comparing the underlying number format. For <see cref="NumberFormatPreset"/> instances, equality is determined by comparing the underlying number format.</remarks>
  /// <param name="other">The object to compare with the current instance.</param>
  /// <returns><c>true</c> if the specified object is a <see cref="CompositeNumberFormatPreset"/> or <see cref="NumberFormatPreset"/> with an equal number format configuration; otherwise, <c>false</c>.</returns>
  public bool Equals(INumberFormatPreset? other)
  {
    // Equality is symmetric with NumberFormatPreset, which compares number formats the same way,
    // so a custom format equal to a named preset's format matches that preset.
    if (other is CompositeNumberFormatPreset compositeNumber) return Equals(compositeNumber);
    if (other is NumberFormatPreset actualNumber) return actualNumber.NumberFormat.Equals(NumberFormat);
    return false;
  }

  public override bool Equals(object? obj)
  {
    return Equals(obj as INumberFormatPreset);
  }

  /// <summary>
  /// The same constant hash as NumberFormatPreset keeps equal presets in the same bucket even across
  /// the two preset types that can compare equal, at the cost of every preset colliding in hashed
  /// collections.
  /// </summary>
  public override int GetHashCode()
  {
    return -867387831;
  }

  public string Preview(double value)
  {
    // Previews render with this preset's own format; unlike NumberFormatPreset there is no
    // separate preview format.
    return NumberTextRenderer.Render(new(value, NumberFormat));
  }
}
