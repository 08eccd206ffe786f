namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// The colours a continuous fill runs through: a colour scheme or two colours.
/// </summary>
public interface IContinuousFillColor : IEquatable<IContinuousFillColor>
{
}
