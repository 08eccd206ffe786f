/*
 * Gives read-only access to a COM Interior's ColorIndex and Color, each returned unconverted as
 * object, with COM exceptions rethrown through ExceptionWrapper.WrapException. Dispose releases
 * the COM interior at most once.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    internal sealed class Interior : IInterior, System.IDisposable
    {
        private readonly Excel.Interior _com_interior;
        private readonly IComRelease _comRelease;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Interior(Excel.Interior com_interior, IComRelease comRelease)
        {
            _com_interior = com_interior;
            _comRelease = comRelease;
        }

        /// <summary>
        /// Returned as object because the COM value passes through unconverted; callers must check
        /// its type before casting.
        /// </summary>
        public object ColorIndex
        {
            get
            {
                try
                {
                    return _com_interior.ColorIndex;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Color
        {
            get
            {
                try
                {
                    return _com_interior.Color;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }
        
        public void Dispose()
        {
            // Repeated calls return here without releasing again.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_interior);
        }
    }
}
