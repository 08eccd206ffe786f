/*
 * Wraps Excel's Workbooks COM collection. Indexing, enumeration and the wrapping of new workbooks
 * go through a ComSnapshotCollection, which receives this class's Wrap, GetCount and GetItem as
 * delegates; Count reads the COM collection directly. Add and Open follow one pattern: the new COM
 * workbook is handed to GetWrapped, and it is released here unless the out flag reports it was
 * captured, including when the call throws. Dispose disposes the snapshot collection before
 * releasing the COM collection.
 */
namespace Dratanor.Excel
{
	using Dratanor.Foundation;
	using Dratanor.Office;
	using Dratanor.Office.InteropServices;
	using System;
	using System.Collections.Generic;

	using Excel = Microsoft.Office.Interop.Excel;

	internal sealed class WorkbookCollection : IWorkbookCollection, System.IDisposable
	{
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean();

		private readonly Excel.Workbooks _com_workbooks;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly ComSnapshotCollection<Excel.Workbook, Workbook> _snapshotCollection;
		private readonly IThreadContextGateway _threadContextGateway;

		internal WorkbookCollection(Excel.Workbooks com_workbooks, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_workbooks = com_workbooks;
			_threadContextGateway = threadContextGateway;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			_snapshotCollection = new ComSnapshotCollection<Excel.Workbook, Workbook>(
				wrap: this.Wrap,
				getCount: this.GetCount,
				getItem: this.GetItem);
		}

		public Int32 Count
		{
			get
			{
				try
				{
					return _com_workbooks.Count;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public IWorkbook this[Int32 index]
		{
			get
			{
				try
				{
					return _snapshotCollection.GetByIndex(index);
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}

		private Int32 GetCount()
		{
			return _com_workbooks.Count;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		/// <summary>
		/// Passes the index unchanged to the COM indexer, so Excel's 1-based numbering applies to
		/// whatever index the snapshot collection supplies.
		/// </summary>
		private Excel.Workbook GetItem(Int32 index)
		{
			return _com_workbooks[index];
		}
		/// <summary>
		/// Each wrapper gets the same gateway, release helper and dispatcher guard this collection
		/// was built with.
		/// </summary>
		private Workbook Wrap(Excel.Workbook com_workbook)
		{
			return new Workbook(com_workbook, _threadContextGateway, _comRelease, _dispatcherGuard);
		}

		public IWorkbook Add()
		{
			Excel.Workbook com_workbook = null;
			var isCaptured = false;

			try
			{
				// Type.Missing leaves the template argument unset.
				com_workbook = _com_workbooks.Add(Type.Missing);
				return _snapshotCollection.GetWrapped(com_workbook, out isCaptured);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
			finally
			{
				// Runs on success and failure alike; when GetWrapped did not capture the
				// reference, it is released here.
				if (!isCaptured)
					_comRelease.IfComObjectThenRelease(com_workbook);
			}
		}

		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
				return;

			_snapshotCollection.Dispose();

			_comRelease.IfComObjectThenRelease(_com_workbooks);
		}

		public IEnumerator<IWorkbook> GetEnumerator()
		{
			return _snapshotCollection.GetEnumerator();
		}
		/// <summary>
		/// Lets other wrappers map a COM workbook they obtained onto this collection's wrappers.
		/// The caller must release com_workbook when isCaptured comes back false.
		/// </summary>
		internal Workbook GetWrapped(Excel.Workbook com_workbook, out bool isCaptured)
		{
			return _snapshotCollection.GetWrapped(com_workbook, out isCaptured);
		}

		public IWorkbook Open(String path, bool updateLinks, bool readOnly)
		{
			Excel.Workbook com_workbook = null;
			var isCaptured = false;

			try
			{
				// UpdateLinks is numeric here: true sends 3 and false sends 0. ReadOnly is passed
				// as is and every other optional argument stays Type.Missing.
				com_workbook = _com_workbooks.Open(path, updateLinks ? 3 : 0, readOnly, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				return _snapshotCollection.GetWrapped(com_workbook, out isCaptured);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
			finally
			{
				if (!isCaptured)
					_comRelease.IfComObjectThenRelease(com_workbook);
			}
		}
	}
}
