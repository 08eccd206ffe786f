/*
 * Wraps a COM TextColumn2 so callers can read and change its Number, Spacing and TextDirection
 * properties. Each accessor talks to COM directly on every call and rethrows failures through
 * ExceptionWrapper.WrapException. Dispose uses the dispatcher guard from the shared services and
 * releases the COM reference once.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
    internal sealed class TextColumn2 : ITextColumn2
    {
        private readonly Microsoft.Office.Core.TextColumn2 _com_TextColumn;
        private readonly ISharedServices _services;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TextColumn2(Microsoft.Office.Core.TextColumn2 com_textColumn, ISharedServices services)
        {
            _com_TextColumn = com_textColumn ?? throw new ArgumentNullException(nameof(com_textColumn));
            _services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Number is passed as an int in both directions with no check here; a value that COM
        /// rejects comes back as a wrapped exception.
        /// </summary>
        public int Number
        {
            get
            {
                try
                {
                    return _com_TextColumn.Number;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_TextColumn.Number = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public float Spacing
        {
            get
            {
                try
                {
                    return _com_TextColumn.Spacing;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_TextColumn.Spacing = value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// TextDirection is converted to and from Microsoft.Office.Core.MsoTextDirection by numeric
        /// cast, so the library enum must mirror the Office values. The cast does not catch an
        /// undefined value, which goes on to COM.
        /// </summary>
        public TextDirection TextDirection
        {
            get
            {
                try
                {
                    return (TextDirection) _com_TextColumn.TextDirection;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_TextColumn.TextDirection = (Microsoft.Office.Core.MsoTextDirection) value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        /// <summary>
        /// If the dispatcher check throws, the flag is still unset, so a later Dispose on the right
        /// dispatcher can still release the COM object.
        /// </summary>
        public void Dispose()
        {
            _services.DispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            Marshal.IfComObjectThenRelease(_com_TextColumn);
        }
    }
}
