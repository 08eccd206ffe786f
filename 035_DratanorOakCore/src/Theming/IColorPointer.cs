namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Points at a colour: a fixed one, a theme or page colour, or one worked out from its context.
/// </summary>
public interface IColorPointer : IEquatable<IColorPointer>
{
}
