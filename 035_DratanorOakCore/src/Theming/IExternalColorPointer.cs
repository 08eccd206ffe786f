namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A colour pointer resolved from outside the object: the page, its theme or background.
/// </summary>
public interface IExternalColorPointer : IColorPointer
{
}
