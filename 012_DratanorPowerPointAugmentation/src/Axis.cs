/*
 * Wraps a PowerPoint chart axis behind a read-only interface. Object-valued members build a new
 * wrapper on every access and return null when the core member throws MemberNotAvailableException.
 * Scalar and enum members pass the core value through unchanged and let any exception propagate.
 */
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation
{
	internal sealed class Axis : IAxis
	{
		private readonly global::Dratanor.PowerPoint.IAxis _coreAxis;

		public Axis(global::Dratanor.PowerPoint.IAxis coreAxis)
		{
			_coreAxis = coreAxis;
		}

		public IChartBorder Border
		{
			get
			{
				try
				{
					var border = new ChartBorder(_coreAxis.Border);
					return border;
				}
				catch (MemberNotAvailableException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// The enum cast maps by numeric value; it performs no range check.
		/// </summary>
		public CategoryType CategoryType
		{
			get { return (CategoryType)_coreAxis.CategoryType; }
		}

		public IChartFormat Format
		{
			get
			{
				try
				{
					var format = new ChartFormat(_coreAxis.Format);
					return format;
				}
				catch (MemberNotAvailableException)
				{
					return null;
				}
			}
		}

		public bool HasMajorGridlines
		{
			get { return _coreAxis.HasMajorGridlines; }
		}

		public IGridlines MajorGridlines
		{
			get
			{
				try
				{
					var gridline = new Gridlines(_coreAxis.MajorGridlines);
					return gridline;
				}
				catch (MemberNotAvailableException)
				{
					return null;
				}
			}
		}

		public TickMark MajorTickMark
		{
			get { return (TickMark)_coreAxis.MajorTickMark; }
		}

		public double MajorUnit
		{
			get { return _coreAxis.MajorUnit; }
		}

		public double MaximumScale
		{
			get { return _coreAxis.MaximumScale; }
		}

		public double MinimumScale
		{
			get { return _coreAxis.MinimumScale; }
		}

		/// <summary>
		/// Each read builds a new TickLabels wrapper.
		/// </summary>
		public ITickLabels TickLabels
		{
			get
			{
				try
				{
					var gridline = new TickLabels(_coreAxis.TickLabels);
					return gridline;
				}
				catch (MemberNotAvailableException)
				{
					return null;
				}
			}
		}
	}
}
