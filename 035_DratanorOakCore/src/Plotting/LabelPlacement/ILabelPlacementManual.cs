namespace Dratanor.Oak.Core.Plotting.LabelPlacement
{
	/// <summary>
	/// A label placement the user set by dragging the label, kept instead of the automatic one.
	/// </summary>
	public interface ILabelPlacementManual : ILabelPlacement
	{
	}
}
