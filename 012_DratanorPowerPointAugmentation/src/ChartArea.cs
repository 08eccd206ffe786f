/*
 * Read-only wrapper that passes the chart area's position and size straight through from the core
 * object on each read, without caching.
 */
namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class ChartArea : IChartArea
	{
		private readonly global::Dratanor.PowerPoint.IChartArea _coreChartArea;

		public ChartArea(global::Dratanor.PowerPoint.IChartArea coreChartArea)
		{
			_coreChartArea = coreChartArea;
		}

		public double Height
		{
			get { return _coreChartArea.Height; }
		}

		public double Left
		{
			get { return _coreChartArea.Left; }
		}

		public double Top
		{
			get { return _coreChartArea.Top; }
		}

		public double Width
		{
			get { return _coreChartArea.Width; }
		}
	}
}
