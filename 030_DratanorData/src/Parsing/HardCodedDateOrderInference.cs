using System.Collections.Immutable;
using System.Globalization;

namespace Dratanor.Data.Parsing;

/// <summary>
/// Answers from a fixed table of culture names and asks the fallback for every other culture.
/// </summary>
public sealed class HardCodedDateOrderInference : IDateOrderInference {
  private readonly ImmutableDictionary<string, DatePartOrder> _orders;
  private readonly IDateOrderInference _fallback;

  public HardCodedDateOrderInference(ImmutableDictionary<string, DatePartOrder> orders, IDateOrderInference fallback) {
    _orders = orders ?? throw new ArgumentNullException(nameof(orders));
    _fallback = fallback ?? throw new ArgumentNullException(nameof(fallback));
  }

  /// <summary>
  /// Overrides no culture: every culture goes to the fallback until a table entry is given.
  /// </summary>
  public static HardCodedDateOrderInference CreateDefault(IDateOrderInference fallback)
    => new(ImmutableDictionary<string, DatePartOrder>.Empty, fallback);

  public DatePartOrder GetDateOrder(CultureInfo culture)
    => _orders.TryGetValue(culture.Name, out var order) ? order : _fallback.GetDateOrder(culture);
}
