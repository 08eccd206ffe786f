namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Gives the bounds a map element takes part in arrange-time collision with.
/// </summary>
public interface IArrangeBoundsComputer
{
}
