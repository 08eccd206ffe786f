/*
 * Wraps a PowerPoint chart axis. Scalar properties are read directly from the COM axis, with
 * failures rethrown through ExceptionWrapper. Border, format, major gridlines and tick labels are
 * created as wrappers only when first requested. Dispose disposes those child wrappers before
 * releasing the axis RCW itself.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using IOLE=Microsoft.Office.Interop.PowerPoint;
using IComRelease = Dratanor.Office.InteropServices.IComRelease;

namespace Dratanor.PowerPoint
{
	internal sealed class Axis : IAxis, IDisposable
	{
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

		private readonly IOLE.Axis _com_axis;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;

		private readonly LazyDisposableComObject<IOLE.ChartBorder, ChartBorder> _border;
		private readonly LazyDisposableComObject<IOLE.ChartFormat, ChartFormat> _format;
		private readonly LazyDisposableComObject<IOLE.Gridlines, Gridlines> _majorGridlines;
		private readonly LazyDisposableComObject<IOLE.TickLabels, TickLabels> _tickLabels;

		public Axis(IOLE.Axis com_axis, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_axis = com_axis;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			// Each lazy child reads its COM property from the captured com_axis and wraps it; the
			// ChartBorder wrapper is the only one built without the dispatcher guard.
			_border = new LazyDisposableComObject<IOLE.ChartBorder, ChartBorder>(() => com_axis.Border,
				charBorder => new ChartBorder(charBorder, comRelease), dispatcherGuard);

			_tickLabels = new LazyDisposableComObject<IOLE.TickLabels, TickLabels>(() => com_axis.TickLabels,
				com_tickLabels => new TickLabels(com_tickLabels, comRelease, dispatcherGuard), dispatcherGuard);

			_majorGridlines = new LazyDisposableComObject<IOLE.Gridlines, Gridlines>(() => com_axis.MajorGridlines, 
				gridLines => new Gridlines(gridLines, comRelease, dispatcherGuard), dispatcherGuard);

			_format = new LazyDisposableComObject<IOLE.ChartFormat, ChartFormat>(() => com_axis.Format,
				chartFormat => new ChartFormat(chartFormat, comRelease, dispatcherGuard), dispatcherGuard);
		}

		public IChartBorder Border => _border.GetValue();

		public CategoryType CategoryType
		{
			get
			{
				try
				{
					// This is a numeric cast from the interop enum, so the CategoryType values
					// must match the interop values one for one.
					return (CategoryType)_com_axis.CategoryType;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public IChartFormat Format => _format.GetValue();

		public bool HasMajorGridlines
		{
			get
			{
				try
				{
					return _com_axis.HasMajorGridlines;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

	    /// <summary>
	    /// Reads MajorGridlines from COM on first access, whatever HasMajorGridlines returns; no
	    /// check is made here.
	    /// </summary>
	    public IGridlines MajorGridlines => _majorGridlines.GetValue();

		public TickMark MajorTickMark
		{
			get
			{
				try
				{
					// Uses the same numeric cast as CategoryType, so TickMark must mirror the
					// interop values.
					return (TickMark)_com_axis.MajorTickMark;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public double MajorUnit
		{
			get
			{
				try
				{
					// MajorUnit, MaximumScale and MinimumScale are read live on every access and
					// are not cached.
					return _com_axis.MajorUnit;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public double MaximumScale
		{
			get
			{
				try
				{
					return _com_axis.MaximumScale;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public double MinimumScale
		{
			get
			{
				try
				{
					return _com_axis.MinimumScale;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public ITickLabels TickLabels => _tickLabels.GetValue();

		public void Dispose()
		{
			_dispatcherGuard.CheckDispatcher();

			// Only the first Dispose goes on to release anything; later calls return here.
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			// The children are disposed before the axis RCW is released, since they were obtained
			// through it.
			_tickLabels.Dispose();
			_majorGridlines.Dispose();
			_border.Dispose();
			_format.Dispose();

			_comRelease.IfComObjectThenRelease(_com_axis);
		}
	}
}
