/*
 * Wraps an Excel Sheets COM collection as a worksheet collection. A
 * NameGetterComSnapshotCollection backs both indexers, enumeration and the wrapping of added
 * sheets. It receives Wrap, GetCount and COM lookups by index and by name as delegates, while
 * Count reads the COM collection directly. Both Add overloads release the new COM worksheet unless
 * GetWrapped reports that it was captured. Workbook.ActiveSheet also reaches this collection
 * through GetWrapped.
 */
namespace Dratanor.Excel
{
	using Dratanor.Foundation;
	using Dratanor.Office;
	using Dratanor.Office.InteropServices;
	using System;
	using System.Collections.Generic;

	using Excel = Microsoft.Office.Interop.Excel;

	public sealed class WorksheetCollection : IWorksheetCollection, System.IDisposable
	{
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean();

		private readonly Excel.Sheets _com_sheets;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly NameGetterComSnapshotCollection<Excel.Worksheet, Worksheet> _snapshotCollection;
		private readonly IThreadContextGateway _threadContextGateway;

		public WorksheetCollection(Excel.Sheets com_sheets, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_sheets = com_sheets;
			_threadContextGateway = threadContextGateway;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			_snapshotCollection = new NameGetterComSnapshotCollection<Excel.Worksheet, Worksheet>(
				wrap: this.Wrap,
				getCount: this.GetCount,
				getItemByIndex: this.GetItemByIndex,
				getItemByString: this.GetItemByName);
		}

		public int Count
		{
			get 
			{ 
				try
				{
					return _com_sheets.Count;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public IWorksheet this[Int32 index]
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
		/// <summary>
		/// Looks the sheet up by name through GetByKey, which was given GetItemByName.
		/// </summary>
		public IWorksheet this[String name]
		{
			get
			{
				try
				{
					return _snapshotCollection.GetByKey(name);
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}

		

		int GetCount()
		{
			return _com_sheets.Count;
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		/// <summary>
		/// Both lookups pass the key unchanged to the COM Sheets indexer and assign the result to
		/// Excel.Worksheet.
		/// </summary>
		Excel.Worksheet GetItemByIndex(int index)
		{
			return _com_sheets[index];
		}
		Excel.Worksheet GetItemByName(string name)
		{
			return _com_sheets[name];
		}
		private Worksheet Wrap(Excel.Worksheet com_worksheet)
		{
			return new Worksheet(com_worksheet, _threadContextGateway, _comRelease, _dispatcherGuard);
		}


		public IWorksheet Add()
		{
			Excel.Worksheet com_worksheet = null;
			var isCaptured = false;

			try
			{
				// All four optional arguments are Type.Missing, which leaves the sheet's placement
				// and type to Excel.
				com_worksheet = _com_sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				return _snapshotCollection.GetWrapped(com_worksheet, out isCaptured);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
			finally
			{
				if (!isCaptured)
					_comRelease.IfComObjectThenRelease(com_worksheet);
			}
		}

		/// <summary>
		/// Inserts count sheets of sheetType after an existing sheet. after must be this library's
		/// Worksheet, because only it exposes the COM object Excel needs. Any other value, null
		/// included, throws InvalidOperationException, which the catch then wraps. SheetType is
		/// cast directly to XlSheetType.
		/// </summary>
		public IWorksheet Add(IWorksheet after, int count, SheetType sheetType)
		{
			var succeeded = false;
			Excel.Worksheet com_worksheet = null;

			try
			{
				if (!(after is Worksheet))
					throw new InvalidOperationException();

				// Before stays Type.Missing and the after sheet fills the second argument.
				com_worksheet = _com_sheets.Add(Type.Missing, ((Worksheet)after).ComWorksheet, count, (Excel.XlSheetType)sheetType);
				return _snapshotCollection.GetWrapped(com_worksheet, out succeeded);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
			finally
			{
				// succeeded is GetWrapped's captured flag; when it is false, the COM worksheet is
				// released here.
				if (!succeeded)
					_comRelease.IfComObjectThenRelease(com_worksheet);
			}
		}
		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
				return;

			// The snapshot collection is disposed before the COM collection is released.
			_snapshotCollection.Dispose();

			_comRelease.IfComObjectThenRelease(_com_sheets);
		}
		
		public IEnumerator<IWorksheet> GetEnumerator()
		{
			return _snapshotCollection.GetEnumerator();
		}
		/// <summary>
		/// Used by Workbook.ActiveSheet. The caller must release com_worksheet when isCaptured
		/// comes back false.
		/// </summary>
		internal IWorksheet GetWrapped(Excel.Worksheet com_worksheet, out bool isCaptured)
		{
			return _snapshotCollection.GetWrapped(com_worksheet, out isCaptured);
		}
	}
}
