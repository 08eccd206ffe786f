namespace Dratanor.Oak.Core.Modification.Styling;

/// <summary>
/// The graphics set directly on table cells: icon, flag, Harvey ball, gauge, shape or chevron.
/// </summary>
public interface IStaticCellGraphics
{
}
