namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// A level of a category axis: a level of a multi-level category axis or a date level (day,
/// month, year ...) of a date axis.
/// </summary>
public interface IAxisLevel : IEquatable<IAxisLevel>
{
}
