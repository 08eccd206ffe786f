/*
 * Wraps an Office bullet-format COM object behind IBulletFormat. Every property read and write
 * goes to the COM object, and any exception is converted through ExceptionWrapper.WrapException.
 * Enum properties are cast by numeric value in both directions, so the library enums must keep the
 * Office values. The bullet font sits in a LazyDisposableComObject, which fetches the native font
 * again on each Font access and rewraps it only when the native reference changes. Dispose
 * disposes the font proxy before it releases the bullet-format COM object.
 */
using Dratanor.Foundation;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using System;
namespace Dratanor.Office
{
    using Office = Microsoft.Office.Core;

    internal sealed class BulletFormat2 : IBulletFormat, IDisposable
    {
        /// <summary>
        /// Builds the Font2 proxy on demand; it is owned by this object and disposed with it.
        /// </summary>
        private readonly LazyDisposableComObject<Office.Font2, Font2> _com_font;
        private readonly IComRelease _comRelease;
        private Office.BulletFormat2 _com_bulletFormat;
        private IDispatcherGuard _dispatcherGuard;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public BulletFormat2(
            Office.BulletFormat2 com_bulletFormat,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard
            )
        {
            _com_bulletFormat = com_bulletFormat ?? throw new System.ArgumentNullException(nameof(com_bulletFormat));
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;
            // The getter lambda reads _com_bulletFormat when it is called, so that field must be
            // assigned first. A null dispatcherGuard is rejected here by the
            // LazyDisposableComObject constructor.
            _com_font = new LazyDisposableComObject<Office.Font2, Font2>(
                () => _com_bulletFormat.Font,
                (f) =>
                {
                    return new Font2(f, comRelease, dispatcherGuard);
                },
                dispatcherGuard
                );
        }
        public int Character
        {
            get
            {
                try
                {
                    return _com_bulletFormat.Character;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_bulletFormat.Character = value;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }
        /// <summary>
        /// Each access asks the COM object for its font again; the same proxy comes back while the
        /// native reference is unchanged.
        /// </summary>
        public IFont Font => _com_font.GetValue();
        public BulletStyle Style
        {
            get
            {
                try
                {
                    return (BulletStyle)_com_bulletFormat.Style;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_bulletFormat.Style = (Office.MsoNumberedBulletStyle)value;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }
        public BulletType Type
        {
            get
            {
                try
                {
                    return (BulletType)_com_bulletFormat.Type;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_bulletFormat.Type = (Office.MsoBulletType)value;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }
        public bool Visible
        {
            get
            {
                try
                {
                    // Only msoTrue reads as true; any other tri-state value, such as a mixed
                    // state, reads as false.
                    return (_com_bulletFormat.Visible == Office.MsoTriState.msoTrue);
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
            set
            {
                try
                {
                    _com_bulletFormat.Visible = value ?
                        Microsoft.Office.Core.MsoTriState.msoTrue :
                        Microsoft.Office.Core.MsoTriState.msoFalse;
                }
                catch (System.Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public void Dispose()
        {
            // If this check throws, the disposed flag stays unset, so a later call that passes the
            // check can still dispose.
            _dispatcherGuard.CheckDispatcher();
            // CompareExchangeTo returning true means the flag was already set, so only the first
            // call goes on to release anything.
            if (_isDisposed.CompareExchangeTo(true))
                return;
            // The font proxy is disposed before the bullet format it was read from is released.
            _com_font.Dispose();
            _comRelease.IfComObjectThenRelease(_com_bulletFormat);
        }
    }
}
