namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Points at a colour scheme: a single colour, the page's scheme or a resource scheme.
/// </summary>
public interface IColorSchemePointer : IEquatable<IColorSchemePointer>
{
}
