/*
 * Exposes a chart's series collection as enumerable ISeries wrappers, built on a
 * ComSnapshotCollection fed by three delegates: GetCount and GetItem read the COM collection, and
 * WrapSeries turns each COM series into a Series that shares this object's release and dispatcher
 * services. Count and Item rethrow failures through ExceptionWrapper, while enumeration goes
 * straight to the snapshot collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
	internal sealed class SeriesCollection : ISeriesCollection, IEnumerable<ISeries>, IEnumerable, IDisposable
	{
		public SeriesCollection(
			PPT.SeriesCollection com_seriesCollection,
			IComRelease comRelease,
			IDispatcherGuard dispatcherGuard)
		{
			_com_seriesCollection = com_seriesCollection ?? throw new ArgumentNullException(nameof(com_seriesCollection));
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;
			_snapshotCollection = new ComSnapshotCollection<PPT.Series, Series>(
				WrapSeries,
				GetCount,
				GetItem);
		}

		public int Count
		{
			get
			{
				try
				{
					return _com_seriesCollection.Count;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		/// <summary>
		/// Handed to the snapshot collection; unlike Count, it does not pass failures through
		/// ExceptionWrapper.
		/// </summary>
		private int GetCount()
		{
			return _com_seriesCollection.Count;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private PPT.Series GetItem(int index)
		{
			// The index reaches the COM Item call as given, with no shift between zero- and
			// one-based numbering.
			return _com_seriesCollection.Item(index);
		}

		private Series WrapSeries(PPT.Series com_series)
		{
			return new Series(com_series, _comRelease, _dispatcherGuard);
		}

		public void Dispose()
		{
			_dispatcherGuard.CheckDispatcher();
			// When CompareExchangeTo(true) returns true, Dispose returns at once and releases
			// nothing.
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			// The COM collection is released before the snapshot collection and its wrappers are
			// disposed.
			_comRelease.IfComObjectThenRelease(_com_seriesCollection);
			_snapshotCollection.Dispose();
		}

		public IEnumerator<ISeries> GetEnumerator()
		{
			return _snapshotCollection.GetEnumerator();
		}

		public ISeries Item(int index)
		{
			try
			{
				return _snapshotCollection.GetByIndex(index);
			}
			catch (Exception ex)
			{
				throw ExceptionWrapper.WrapException(ex);
			}
		}

		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

		private readonly PPT.SeriesCollection _com_seriesCollection;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly ComSnapshotCollection<PPT.Series, Series> _snapshotCollection;
	}
}
