/*
 * Starts a hidden Excel automation instance with screen updating and alerts off, exposes the raw
 * COM object, and quits and releases it once on Dispose.
 */
using System;

using Dratanor.Office.InteropServices;

namespace Dratanor.Data.Readers.Excel
{
	using Excel = Microsoft.Office.Interop.Excel;

	sealed class ExcelApplicationInstance : IPooledExcelApplication
	{
		Excel.Application _com_application;

		void StopLocalApplicationInstance(Excel.Application com_application, bool isDisposing)
		{
			try {
				com_application.Quit();
			}
			catch(Exception outerEx) {
				throw new Exception(string.Format("Could not clean up after {0}. IsDisposing = {1}", typeof(Excel.Application), isDisposing), outerEx);
			}
			finally {
				// Runs even when Quit throws, so the COM reference is released before the wrapped
				// error propagates.
				Marshal.IfComObjectThenRelease(com_application);
			}
		}

		public void Dispose()
		{
			// Swapping in null means repeated or concurrent Dispose calls after the first see null
			// and return.
			var com_application = System.Threading.Interlocked.Exchange(ref _com_application, null);
			if(com_application == null)
				return;
			StopLocalApplicationInstance(com_application, true);
		}

		internal void Start()
		{
			if(_com_application != null)
				throw new InvalidOperationException("Cannot call Start twice.");
			var new_com_application = default(Excel.Application);
			try {
				new_com_application = new Excel.Application();
				new_com_application.Visible = false;
				new_com_application.ScreenUpdating = false;
				new_com_application.DisplayAlerts = false;
			}
			catch(InvalidCastException) {
				throw new InteropInterfaceMismatchException();
			}
			// A concurrent Start may have filled the field since the check; the extra instance is
			// then quit before throwing.
			if(System.Threading.Interlocked.CompareExchange(ref _com_application, new_com_application, null) != null) {
				StopLocalApplicationInstance(new_com_application, false);
				throw new InvalidOperationException("Cannot call Start twice.");
			}
		}

		/// <summary>
		/// Null before Start and after Dispose.
		/// </summary>
		public Excel.Application UnwrapUnsafe() => _com_application;
	}
}
