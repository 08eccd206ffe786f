namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// A set of colours offered in the colour pickers: theme, standard, custom or recent colours.
/// </summary>
public interface IColorCollection
{
}
