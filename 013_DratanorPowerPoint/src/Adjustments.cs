/*
 * Wraps a PowerPoint interop Adjustments object. Count and the indexed float values go straight to
 * the COM object, and any failure is rethrown through ExceptionWrapper. Dispose releases the
 * wrapped COM object.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
	internal class Adjustments : IAdjustments, IDisposable
	{
		/// <summary>
		/// Checked and set in Dispose, so the COM object is released only on the first call.
		/// </summary>
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

		private readonly Microsoft.Office.Interop.PowerPoint.Adjustments _com_adjustments;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;

		public Adjustments(Microsoft.Office.Interop.PowerPoint.Adjustments com_adjustments, IComRelease comRelease,
			IDispatcherGuard dispatcherGuard)
		{
			_com_adjustments = com_adjustments;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;
		}

		public int Count
		{
			get
			{
				try
				{
					return _com_adjustments.Count;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		/// <summary>
		/// The index is passed unchanged to the COM collection and is not range-checked here, so an
		/// out-of-range index surfaces as the wrapped COM exception.
		/// </summary>
		public float this[int index]
		{
			get
			{
				try
				{
					return _com_adjustments[index];
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
			set
			{
				try
				{
					_com_adjustments[index] = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public void Dispose()
		{
			_dispatcherGuard.CheckDispatcher();

			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			_comRelease.IfComObjectThenRelease(_com_adjustments);
		}
	}
}
