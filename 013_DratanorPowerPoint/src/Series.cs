/*
 * Wraps a PowerPoint chart series COM object, passing reads and writes straight through and
 * rethrowing any failure as the result of ExceptionWrapper.WrapException. Data labels, points and
 * format are each held in a LazyDisposableComObject, which is given a factory that reads the COM
 * object and a factory that wraps it, and is returned through GetValue on each access. Values and
 * XValues are normalised by GetValues into either a string or a zero-based object array. Dispose
 * tears down the three holders first and then releases the series itself.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.InteropServices;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
	internal sealed class Series : ISeries,
	                               IDisposable
	{
		public Series(
			PPT.Series com_series,
			IComRelease comRelease,
			IDispatcherGuard dispatcherGuard)
		{
			_com_series = com_series;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			// Type.Missing omits the optional index argument of DataLabels, so the factory asks
			// for the whole collection rather than one label; Points below is called the same way.
			_dataLabelCollection = new LazyDisposableComObject<PPT.DataLabels, DataLabelCollection>(
				() => _com_series.DataLabels(Type.Missing),
				n => new DataLabelCollection(n, comRelease, dispatcherGuard),
				dispatcherGuard);
			_pointCollection = new LazyDisposableComObject<PPT.Points, PointCollection>(
				() => _com_series.Points(Type.Missing),
				n => new PointCollection(n, comRelease, dispatcherGuard),
				dispatcherGuard);
			_format = new LazyDisposableComObject<PPT.ChartFormat, ChartFormat>(
				() => _com_series.Format,
				n => new ChartFormat(n, comRelease, dispatcherGuard),
				dispatcherGuard);
		}

		public AxisGroup AxisGroup
		{
			get
			{
				try
				{
					// The cast carries the numeric value across unchanged, with no range check in
					// either direction.
					return (AxisGroup)_com_series.AxisGroup;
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
					_com_series.AxisGroup = (PPT.XlAxisGroup)value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public ChartType ChartType
		{
			get
			{
				try
				{
					return (ChartType)_com_series.ChartType;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public IDataLabelCollection DataLabels => _dataLabelCollection.GetValue();

		public IChartFormat Format => _format.GetValue();

		public bool HasDataLabels
		{
			get
			{
				try
				{
					return _com_series.HasDataLabels;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public string Name
		{
			get
			{
				try
				{
					return _com_series.Name;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public IPointCollection Points => _pointCollection.GetValue();

		public object Values
		{
			get
			{
				try
				{
					return GetValues(_com_series.Values);
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public object XValues
		{
			get
			{
				try
				{
					return GetValues(_com_series.XValues);
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		private static object GetValues(object rawValues)
		{
			// A null value, or any type other than an array or a string, falls to the default case
			// and raises NotSupportedException, which the Values and XValues getters then pass
			// through ExceptionWrapper.
			switch (rawValues)
			{
				case Array values:
				{
					// values is typed Array here, so this calls the Array overload below rather
					// than recursing into this method.
					return GetValues(values);
				}

				case string values:
				{
					return values;
				}

				default:
				{
					var exception = new NotSupportedException("Unknown data series type");
					throw exception;
				}
			}
		}

		private static object[] GetValues(Array array)
		{
			if (array.Rank != 1)
			{
				var exception = new InvalidOperationException("Expected a single-rank array.");
				throw exception;
			}

			var values = new object[array.Length];
			// COM arrays need not start at zero, so copying begins at the array's own lower bound:
			// for a one-dimensional array with bounds 1..3, the elements at 1, 2 and 3 land in
			// values[0], values[1] and values[2].
			Array.Copy(array, array.GetLowerBound(0), values, 0, array.Length);
			return values;
		}

		public void Dispose()
		{
			// The dispatcher check runs before the disposed flag, so even a repeated Dispose goes
			// through it.
			_dispatcherGuard.CheckDispatcher();
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			_dataLabelCollection.Dispose();
			_pointCollection.Dispose();
			_format.Dispose();
			_comRelease.IfComObjectThenRelease(_com_series);
		}

		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
		private readonly PPT.Series _com_series;
		private readonly IComRelease _comRelease;
		private readonly LazyDisposableComObject<PPT.DataLabels, DataLabelCollection> _dataLabelCollection;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly LazyDisposableComObject<PPT.ChartFormat, ChartFormat> _format;
		private readonly LazyDisposableComObject<PPT.Points, PointCollection> _pointCollection;
	}
}
