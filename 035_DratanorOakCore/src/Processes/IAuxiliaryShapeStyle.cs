namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The resolved style of an auxiliary shape (a rectangle or an arrow), as read from its syntax
/// node and written back by the style process.
/// </summary>
public interface IAuxiliaryShapeStyle
{
}
