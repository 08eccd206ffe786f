using System.Collections.Concurrent;
using System.Globalization;

namespace Dratanor.Data.Parsing;

/// <summary>
/// Asks the inner inference once per culture name and keeps the answer.
/// </summary>
public sealed class CachedDateOrderInference : IDateOrderInference {
  private readonly IDateOrderInference _inner;
  private readonly ConcurrentDictionary<string, DatePartOrder> _cache = new();

  public CachedDateOrderInference(IDateOrderInference inner) {
    _inner = inner ?? throw new ArgumentNullException(nameof(inner));
  }

  public DatePartOrder GetDateOrder(CultureInfo culture)
    => _cache.GetOrAdd(culture.Name, _ => _inner.GetDateOrder(culture));
}
