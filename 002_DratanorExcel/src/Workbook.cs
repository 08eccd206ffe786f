/*
 * Wraps an Excel COM workbook behind IWorkbook, and each COM call sits in a try/catch that
 * rethrows through ExceptionWrapper.WrapException. The worksheets, application, names and windows
 * are held in LazyDisposableComObject fields. The constructor builds each one from a getter on the
 * COM workbook and a wrap delegate that passes on the same thread gateway, release helper and
 * dispatcher guard. ActiveSheet goes through the worksheet collection's GetWrapped, so the sheet
 * it returns comes from that collection. Dispose tears down the child holders before it releases
 * the COM workbook itself.
 */
namespace Dratanor.Excel
{
	using Dratanor.Foundation;
	using Dratanor.Office;
	using Dratanor.Office.InteropServices;
	using Dratanor.Office.Modules;
	using System;
	using System.Runtime.InteropServices;

	using Excel = Microsoft.Office.Interop.Excel;

	public sealed class Workbook : IWorkbook
	{
		/// <summary>
		/// Set through CompareExchangeTo in Dispose so that the releases there run once.
		/// </summary>
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean();

		private readonly LazyDisposableComObject<Excel.Application, Application> _application;
		private readonly Excel.Workbook _com_workbook;
		private readonly IComRelease _comRelease;
		private readonly LazyDisposableComObject<Excel.Names, NameCollection> _names;
		private readonly IThreadContextGateway _threadContextGateway;
		private readonly LazyDisposableComObject<Excel.Windows, WindowCollection> _windows;
		private readonly IObservable<WorkbookBeforeCloseEventArgs> _workbookBeforeCloseObservable;
		private readonly LazyDisposableComObject<Excel.Sheets, WorksheetCollection> _worksheets;

		/// <summary>
		/// Stores the COM workbook and services, then builds one holder per child object. The
		/// BeforeClose observable is created last, after _com_workbook and _threadContextGateway
		/// are set, because its handlers read both.
		/// </summary>
		public Workbook(Excel.Workbook com_workbook, IThreadContextGateway threadContextGateway, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_workbook = com_workbook;
			_threadContextGateway = threadContextGateway;
			_comRelease = comRelease;

			_worksheets = new LazyDisposableComObject<Excel.Sheets, WorksheetCollection>(
				getter: () => com_workbook.Worksheets,
				wrap: n => new WorksheetCollection(n, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			_application = new LazyDisposableComObject<Excel.Application, Application>(
				getter: () => com_workbook.Application,
				wrap: n => new Application(n, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			_names = new LazyDisposableComObject<Excel.Names, NameCollection>(
				getter: () => com_workbook.Names,
				wrap: n => new NameCollection(n, threadContextGateway, comRelease, dispatcherGuard),
				dispatcherGuard: dispatcherGuard);

			// Reads the field rather than the parameter; both refer to the same object because the
			// field is assigned first. WindowCollection receives only the release helper.
			_windows = new LazyDisposableComObject<Excel.Windows, WindowCollection>(
				getter: () => _com_workbook.Windows,
				wrap: n => new WindowCollection(n, comRelease),
				dispatcherGuard: dispatcherGuard);

			_workbookBeforeCloseObservable = this.CreateWorkbookBeforeCloseObservable();
		}

		public IWorksheet ActiveSheet
		{
			get
			{
				try
				{
					// The collection is fetched first so the active sheet can be looked up through
					// its GetWrapped below.
					var sheets = _worksheets.GetValue();

					Excel.Worksheet comSheet = _com_workbook.ActiveSheet;
					// GetWrapped fills shouldRelease; while it stays false, which includes the
					// null or DBNull early return, the finally releases the local comSheet
					// reference.
					var shouldRelease = false;

					try
					{
						// Both null and DBNull from the COM property map to a null result.
						if (comSheet == null || Convert.IsDBNull(comSheet))
							return null;

						return sheets.GetWrapped(comSheet, out shouldRelease);
					}
					finally
					{
						if (!shouldRelease)
							_comRelease.IfComObjectThenRelease(comSheet);
					}
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}

		internal Application Application
		{
			get { return _application.GetValue(); }
		}

		/// <summary>
		/// Adapts the COM BeforeClose event into an observable. EventModule.FromEvent receives a
		/// factory that turns a subscriber callback into a COM handler, plus add and remove
		/// delegates that attach it to _com_workbook through ComAwareEventInfo.
		/// </summary>
		private IObservable<WorkbookBeforeCloseEventArgs> CreateWorkbookBeforeCloseObservable()
		{
			return EventModule.FromEvent<Excel.WorkbookEvents_BeforeCloseEventHandler, WorkbookBeforeCloseEventArgs>
				(onNextHandler =>
				 {
					 return (ref bool Cancel) =>
					 {
						 // Runs on entry to each COM callback, before any wrapper code.
						 _threadContextGateway.SetThreadContext();

						 // Cancel is copied into the args and the subscriber may change it.
						 // Writing e.Cancel back through the ref parameter is what lets a
						 // subscriber stop the close. If the subscriber throws, the write-back is
						 // skipped and the wrapped exception goes back to the COM caller.
						 var e = new WorkbookBeforeCloseEventArgs(Cancel);
						 try
						 {
							 onNextHandler(e);
							 Cancel = e.Cancel;
						 }
						 catch (Exception ex)
						 {
							 throw ExceptionWrapper.WrapException(ex);
						 }
					 };
				 },
				 x => new System.Runtime.InteropServices.ComAwareEventInfo(typeof(Excel.WorkbookEvents_Event), "BeforeClose").AddEventHandler(_com_workbook, x),
				 x => new System.Runtime.InteropServices.ComAwareEventInfo(typeof(Excel.WorkbookEvents_Event), "BeforeClose").RemoveEventHandler(_com_workbook, x));
		}

		public IObservable<WorkbookBeforeCloseEventArgs> BeforeClose
		{
			get { return _workbookBeforeCloseObservable; }
		}

		public void Close(Boolean save)
		{
			try
			{
				// save is boxed into the COM object parameter, and the two remaining optional
				// arguments stay Type.Missing.
				_com_workbook.Close((object)save, Type.Missing, Type.Missing);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
		}
		public String FullName
		{
			get
			{
				try
				{
					return _com_workbook.FullName;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public INameCollection Names
		{
			get { return _names.GetValue(); }
		}
		public String Path
		{
			get
			{
				try
				{
					return _com_workbook.Path;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public Boolean Saved
		{
			get
			{
				try
				{
					return _com_workbook.Saved;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
			set
			{
				try
				{
					_com_workbook.Saved = value;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}
		public IWindowCollection Windows
		{
			get { return _windows.GetValue(); }
		}
		public IWorksheetCollection Worksheets
		{
			get { return _worksheets.GetValue(); }
		}
		public void Dispose()
		{
			// When CompareExchangeTo(true) reports true, the teardown is skipped, so repeated
			// calls release nothing twice.
			if (_isDisposed.CompareExchangeTo(true))
				return;

			// Child holders are disposed before the COM workbook is released, with worksheets
			// first.
			_worksheets.Dispose();

			_application.Dispose();
			_names.Dispose();
			_windows.Dispose();

			_comRelease.IfComObjectThenRelease(_com_workbook);
		}

		public void SaveAs(String fileName, FileFormat fileFormat)
		{
			try
			{
				// FileFormat is cast straight to XlFileFormat, so its numeric values must equal
				// Excel's. The access mode is fixed to xlNoChange and every other optional
				// argument stays Type.Missing.
				_com_workbook.SaveAs(fileName, (Excel.XlFileFormat)fileFormat, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
		}

		public void Save()
		{
			try
			{
				_com_workbook.Save();
			}
			catch (Exception exception)
			{
				throw ExceptionWrapper.WrapException(exception);
			}
		}

	}
}
