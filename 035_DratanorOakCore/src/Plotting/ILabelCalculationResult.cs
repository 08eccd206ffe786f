namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// The calculation a label shows, e.g. a growth rate, kept with the label for its gizmo.
/// </summary>
public interface ILabelCalculationResult
{
}
