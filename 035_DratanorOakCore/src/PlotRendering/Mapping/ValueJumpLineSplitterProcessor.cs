/*
 * Passes the arrange map through unchanged, so adding it to a processor chain leaves the map as it
 * was.
 */
namespace Dratanor.Oak.Core.PlotRendering.Mapping
{
	public sealed class ValueJumpLineSplitterProcessor : IArrangeMapProcessor
	{
		#region Interface: IArrangeMapProcessor
		public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
		{
			return arrangeMap;
		}
		#endregion
	}
}
