/*
 * Immutable pairing of a value with the PropertyOrigin it came from. The With methods return new
 * instances instead of changing this one. The static helpers build values with a given origin, the
 * default origin or the static-formatting origin.
 */
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.SyntaxStructure
{
  public sealed class TraceableValue<TValue> : ITraceableValue<TValue>
  {
    public TraceableValue(TValue value, PropertyOrigin origin)
    {
      Value = value;
      Origin = origin;
    }

    public PropertyOrigin Origin { get; }

    public TValue Value { get; }

    /// <summary>
    /// Returns this same instance when the origin already equals the requested one, avoiding an
    /// allocation. WithValue always allocates.
    /// </summary>
    public ITraceableValue<TValue> WithOrigin(PropertyOrigin origin) =>
      Origin == origin ? this : new TraceableValue<TValue>(Value, origin);

    public ITraceableValue<TValue> WithValue(TValue value) => new TraceableValue<TValue>(value, Origin);
  }

  public static class TraceableValue
  {
    public static TraceableValue<TValue> Create<TValue>(TValue value, PropertyOrigin origin) =>
      new TraceableValue<TValue>(value, origin);

    public static TraceableValue<TValue> Default<TValue>(TValue value) =>
      new TraceableValue<TValue>(value, PropertyOrigin.Default);

    public static TraceableValue<TValue> StaticFormatting<TValue>(TValue value) =>
      new TraceableValue<TValue>(value, PropertyOrigin.StaticFormatting);
  }
}
