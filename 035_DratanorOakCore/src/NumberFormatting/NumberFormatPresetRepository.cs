using System.Collections.Immutable;

namespace Dratanor.Oak.Core.NumberFormatting;

/// <summary>
/// The number format presets the toolbox offers: its number, separator and percent buttons each
/// apply one, and its preset list shows them all after the from-data preset. Each is named as its
/// button's tooltip names it.
/// </summary>
public static class NumberFormatPresetRepository
{
  /// <summary>
  /// A regular number.
  /// </summary>
  public static readonly NumberFormatPreset DefaultNumber = new("Number style", "0");

  /// <summary>
  /// A number with a thousands separator.
  /// </summary>
  public static readonly NumberFormatPreset DefaultDecimal = new("Number style 2", "#,##0");

  /// <summary>
  /// A percent.
  /// </summary>
  public static readonly NumberFormatPreset DefaultPercentage = new("Percent style", "0%");

  public static ImmutableArray<NumberFormatPreset> DefaultPresets { get; } = ImmutableArray.Create(DefaultNumber, DefaultDecimal, DefaultPercentage);
}
