namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A colour pointer that holds its colour itself.
/// </summary>
public interface ILocalColorPointer : IColorPointer
{
}
