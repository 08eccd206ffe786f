using Dratanor.Data.NumberFormatting;
using Dratanor.Data.Parsing;
using Dratanor.Data.TextRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.NumberFormatting;

/// <summary>
/// Represents a preset number formatting type based on the data source, specifying whether the number should use the format from the source cell or a default format.
/// </summary>
/// <remarks>
/// This value is used when a number format preset needs to indicate that the format should be derived from the actual data source (such as Excel cell formatting) rather than using a fixed predefined format.
/// </remarks>
public sealed class FromDataNumberFormatPreset : INumberFormatPreset
{
  private const string c_default = "Default";
  private const string c_fromExcel = "Excel source format";

  private readonly FromDataType _fromDataType;
  /// <summary>
  /// Any FromDataType other than Excel gets the "Default" name.
  /// </summary>
  public FromDataNumberFormatPreset(FromDataType fromDataType)
  {
    _fromDataType = fromDataType;
  }

  /// <summary>
  /// Gets the name of the number format preset.
  /// </summary>
  public string? Name => _fromDataType switch
  {
    FromDataType.Excel => c_fromExcel,
    _ => c_default
  };

  /// <summary>
  /// Gets the underlying representation of the number format associated with this instance.
  /// </summary>
  public INumberFormatValue NumberFormatValue => new FromDataNumberFormatValue();

  /// <summary>
  /// There is no fixed pattern, because the format comes from the data source.
  /// </summary>
  public string? Pattern => null;

  /// <summary>
  /// Presets are equal only when their FromDataType matches; a from-data preset never equals a
  /// named or custom preset.
  /// </summary>
  public bool Equals(FromDataNumberFormatPreset? other)
  {
    if (ReferenceEquals(this, other)) return true;

    if (other is null) return false;
    if (other is FromDataNumberFormatPreset fromDataDefaultNumberFormatPreset) return fromDataDefaultNumberFormatPreset._fromDataType == _fromDataType;
    return false;
  }

  public bool Equals(INumberFormatPreset? other)
  {
    return Equals(other as FromDataNumberFormatPreset);
  }

  public override bool Equals(object? obj)
  {
    return Equals(obj as FromDataNumberFormatPreset);
  }

  /// <summary>
  /// A constant hash keeps equal instances in the same bucket, since equality depends only on the
  /// FromDataType value.
  /// </summary>
  public override int GetHashCode()
  {
    return -1261510315;
  }

  /// <summary>
  /// Always returns an empty string so that a cell shows no preview while the source format is in
  /// use.
  /// </summary>
  public string Preview(double value)
  {
    // IMPORTANT: We return an empty string to show the Preview on our cell if the source format is the same, we only show the Preview if the format was changed or if other format was selected
    return "";
  }
}
