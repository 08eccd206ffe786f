/*
 * Rents workbooks by opening them read-only in an Excel application taken from a pool, and gives
 * both back on Return. Rent ties the opened workbook and its pooled application together in one
 * RentedWorkbook. If anything fails before that object exists, the application is disposed at
 * once. Return closes the workbook without saving, releases it, and then disposes the pooled
 * application, logging any error from that teardown instead of throwing it.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    using Dratanor.Office.InteropServices;
    using Dratanor.Logging;

    using ExcelApplication = Microsoft.Office.Interop.Excel.Application;
    using Marshal = Dratanor.Office.InteropServices.Marshal;
    using Type = System.Type;

    /// <summary>
    /// This implementation of <see cref="WorkbookResolver"/> uses a pooled application instance to resolve the
    /// requested workbook.
    /// </summary>
    public sealed class NewProcessWorkbookResolver : WorkbookResolver
    {
        /// <summary>
        /// Values passed as UpdateLinks to Workbooks.Open; Rent uses Update.
        /// </summary>
        private enum WorkbookLinks
        {
            DoNotUpdate = 0,
            Update = 3,
        }

        /// <summary>
        /// HRESULT that Rent turns into a FileNotFoundException when Workbooks.Open fails with it.
        /// </summary>
        private const int RequestedWorkbookWasNotFoundHRESULT = -2146827284;

        private readonly IExcelApplicationPool _excelApplicationPool;

        public NewProcessWorkbookResolver(IExcelApplicationPool excelApplicationPool)
        {
            _excelApplicationPool = excelApplicationPool ?? throw new ArgumentNullException(nameof(excelApplicationPool));
        }

        /// <inheritdoc/>
        public override IRentedWorkbook Rent(
            WorkbookPath path,
            WorkbookInteraction interaction)
        {
            // The pooled application stays in use until the rented workbook is returned.
            IPooledExcelApplication pooledApplication = _excelApplicationPool.GetAvailableInstance();

            ExcelApplication excelApplication = pooledApplication.UnwrapUnsafe();
            Microsoft.Office.Interop.Excel.Workbooks excelWorkbooks = null;
            // Set only after the RentedWorkbook exists. While it is false, the finally disposes
            // the pooled application, so a failed Open or constructor does not keep the
            // application in use.
            bool handedOver = false;

            try
            {
                excelWorkbooks = excelApplication.Workbooks;

                Microsoft.Office.Interop.Excel.Workbook com_workbook = excelWorkbooks.Open(
              Filename: path.PrimaryPath,
            UpdateLinks: (int)WorkbookLinks.Update,
              ReadOnly: true,
                Format: Type.Missing,
              Password: Type.Missing,
              WriteResPassword: Type.Missing,
              IgnoreReadOnlyRecommended: Type.Missing,
              Origin: Type.Missing,
              Delimiter: Type.Missing,
              Editable: Type.Missing,
              Notify: Type.Missing,
              Converter: Type.Missing, 
              AddToMru: Type.Missing,
              Local: Type.Missing,
              CorruptLoad: Type.Missing);

                RentedWorkbook rentedWorkbook = new RentedWorkbook(com_workbook, pooledApplication);
                handedOver = true;
                return rentedWorkbook;
            }
            catch (COMException communicationError) when (communicationError.ErrorCode == RequestedWorkbookWasNotFoundHRESULT)
            {
                // Only this HRESULT is translated. Any other COM error or exception propagates
                // unchanged after the finally has run.
                throw new FileNotFoundException("Could not find workbook file", path.PrimaryPath);
            }
            finally
            {
                // The Workbooks collection is released in every case. The opened workbook is not
                // released here, because the RentedWorkbook owns it.
                Marshal.IfComObjectThenRelease(excelWorkbooks);

                if (!handedOver)
                {
                    pooledApplication.Dispose();
                }
            }
        }

        /// <inheritdoc/>
        public override void Return(IRentedWorkbook workbook)
        {
            if (workbook == null)
            {
                throw new ArgumentNullException(nameof(workbook));
            }

            // Only this class's RentedWorkbook is accepted, since only it holds the pooled
            // application that must be disposed.
            if (!(workbook is RentedWorkbook rw))
            {
                throw new ArgumentException(
                    $"The returned workbook must be the same that was provided by the " +
                    $"{nameof(Rent)}-method. The provided workbook was of the wrong type: " +
                    $"[expected: {typeof(RentedWorkbook)}, actual: {workbook.GetType()}]");
            }

            try
            {
                rw.Release();
            }
            catch (Exception ex)
            {
                // Teardown errors are logged and swallowed, so Return does not throw once the
                // argument checks pass. A second Return of the same workbook is also only logged
                // here.
                Logger.Log(ex);
            }
        }

        /// <summary>
        /// Owns one opened workbook and the pooled application it was opened in, until Release.
        /// </summary>
        private sealed class RentedWorkbook : IRentedWorkbook
        {
            private Microsoft.Office.Interop.Excel.Workbook _com_workbook;

            private IPooledExcelApplication _pooledApplication;

            public RentedWorkbook(Microsoft.Office.Interop.Excel.Workbook com_workbook, IPooledExcelApplication pooledApplication)
            {
                _com_workbook = com_workbook ?? throw new ArgumentNullException(nameof(com_workbook));
                _pooledApplication = pooledApplication ?? throw new ArgumentNullException(nameof(pooledApplication));
            }

            /// <summary>
            /// Disposes the pooled application once; a second call finds the field null and throws.
            /// </summary>
            private void ReleaseApplication()
            {
                if (_pooledApplication == null)
                {
                    throw new InvalidOperationException(
                        "Cannot release the application object multiple times");
                }

                _pooledApplication.Dispose();
                _pooledApplication = null;
            }

            /// <summary>
            /// Closes the workbook without saving. The finally releases and clears the reference
            /// even when Close throws, so a later call reports a double release instead of retrying
            /// Close.
            /// </summary>
            private void ReleaseWorkbook()
            {
                if (_com_workbook == null)
                {
                    throw new InvalidOperationException(
                        "Cannot release the workbook object multiple times");
                }

                try
                {
                    ((Microsoft.Office.Interop.Excel._Workbook)_com_workbook).Close(
                          SaveChanges: false,
                             Filename: Type.Missing, 
                        RouteWorkbook: Type.Missing);
                }
                finally
                {
                    Marshal.ReleaseComObject(_com_workbook);
                    _com_workbook = null;
                }
            }

            /// <summary>
            /// Runs both steps even when the first one fails, so the pooled application is disposed
            /// whatever happens to the workbook. A single failure is rethrown as it is, and two
            /// failures are wrapped together. For example, a second Release gives an
            /// AggregateException holding both InvalidOperationExceptions.
            /// </summary>
            internal void Release()
            {
                Exception ex1 = null;

                try
                {
                    ReleaseWorkbook();
                }
                catch (Exception ex)
                {
                    ex1 = ex;
                }

                try
                {
                    ReleaseApplication();
                }
                catch (Exception ex)
                {
                    if (ex1 == null)
                    {
                        ex1 = ex;
                    }
                    else
                    {
                        ex1 = new AggregateException(ex1, ex);
                    }
                }

                if (ex1 != null)
                {
                    throw ex1;
                }
            }

            /// <inheritdoc/>
            public Microsoft.Office.Interop.Excel.Workbook UnwrapUnsafe()
            {
                // Returns null after Release has cleared the field.
                return _com_workbook;
            }
        }
    }
}
