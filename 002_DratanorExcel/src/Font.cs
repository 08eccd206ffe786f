/*
 * Gives read-only access to a COM Font: each property returns Excel's value unchanged as object,
 * and any COM exception is rethrown through ExceptionWrapper.WrapException. Instances are created
 * by owners such as Characters, which pass in the COM font and the release helper. Dispose
 * releases that COM font at most once.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Sealed and internal; callers see it only through IFont, while the owner keeps the
    /// IDisposable side to release the COM font.
    /// </summary>
    internal sealed class Font : IFont, System.IDisposable
    {
        /// <summary>
        /// COM reference this wrapper owns, released by Dispose. Properties read it on each access
        /// and keep no copies of its values.
        /// </summary>
        private readonly Excel.Font _com_font;
        private readonly IComRelease _comRelease;
        /// <summary>
        /// Guards Dispose so the COM font is released a single time even if several owners or code
        /// paths call it.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public Font(Excel.Font com_font, IComRelease comRelease)
        {
            _com_font = com_font;
            _comRelease = comRelease;
        }

        /// <summary>
        /// Bold and the properties after it are typed object because the COM value passes through
        /// unconverted; callers must check its runtime type before casting it to bool, int or
        /// string.
        /// </summary>
        public object Bold
        {
            get
            {
                try
                {
                    return _com_font.Bold;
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
                    return _com_font.Color;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Italic
        {
            get
            {
                try
                {
                    return _com_font.Italic;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Name
        {
            get
            {
                try
                {
                    return _com_font.Name;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Size
        {
            get
            {
                try
                {
                    return _com_font.Size;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Subscript
        {
            get
            {
                try
                {
                    return _com_font.Subscript;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Superscript
        {
            get
            {
                try
                {
                    return _com_font.Superscript;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public object Underline
        {
            get
            {
                try
                {
                    return _com_font.Underline;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public void Dispose()
        {
            // Later calls return early here, so the release helper is never handed the same font
            // twice.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // After this call the properties read a released COM object, so the wrapper must not
            // be used after disposal.
            _comRelease.IfComObjectThenRelease(_com_font);
        }
    }
}
