/*
 * Wraps one Office text-column COM object as ITextColumn2. It forwards Number, Spacing and
 * TextDirection and rethrows any failure through ExceptionWrapper.WrapException. Nothing is
 * cached: every read goes to the COM object, and every write is passed straight to it. The COM
 * object is required at construction and is released through IComRelease on the first Dispose,
 * after a dispatcher check.
 */
using Dratanor.Foundation;
using Dratanor.Office.InteropServices;
using Microsoft.Office.Core;
using System;

namespace Dratanor.Office
{
    internal sealed class TextColumn2 : ITextColumn2, IDisposable
    {
        readonly Microsoft.Office.Core.TextColumn2 _com_TextColumn;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public TextColumn2(Microsoft.Office.Core.TextColumn2 com_textColumn, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Only the COM object is null-checked. A null comRelease or dispatcherGuard first
            // fails in Dispose.
            _com_TextColumn = com_textColumn ?? throw new ArgumentNullException(nameof(com_textColumn));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
        }

        public int Number
        {
            get
            {
                try
                {
                    return _com_TextColumn.Number;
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
                    // No range check is made here, so a value Office rejects shows up as the
                    // wrapped exception from this setter.
                    _com_TextColumn.Number = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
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
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set
            {
                try
                {
                    _com_TextColumn.Spacing = value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public TextDirection TextDirection
        {
            get
            {
                try
                {
                    // TextDirection and MsoTextDirection convert by numeric value, so a direction
                    // outside the local enum's named members is still returned, as its raw number.
                    return (TextDirection)_com_TextColumn.TextDirection;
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
                    _com_TextColumn.TextDirection = (Microsoft.Office.Core.MsoTextDirection)value;
                }
                catch (Exception ex)
                {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public void Dispose()
        {
            // As in the other wrappers, the dispatcher check runs before the flag test, and only
            // the first call releases the COM object.
            _dispatcherGuard.CheckDispatcher();

            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_TextColumn);
        }
    }
}
