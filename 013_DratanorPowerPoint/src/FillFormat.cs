/*
 * Wraps a PowerPoint COM FillFormat, exposing its fill type, pattern, transparency and visibility
 * along with the Solid, Patterned and UserPicture actions. Foreground and background colors are
 * ColorFormat wrappers created through LazyDisposableComObject from lambdas that read ForeColor
 * and BackColor off the COM fill. Each direct COM call rethrows failures through
 * ExceptionWrapper.WrapException, and Dispose releases the COM fill before disposing both color
 * holders.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using System;
using System.Diagnostics;

namespace Dratanor.PowerPoint
{
    internal class FillFormat : IFillFormat, IDisposable
    {
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat> _backColor;
        private readonly Microsoft.Office.Interop.PowerPoint.FillFormat _com_fill;
        private readonly IComRelease _comRelease;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat> _foreColor;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

        public FillFormat(
            Microsoft.Office.Interop.PowerPoint.FillFormat com_fill,
            IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            _com_fill = com_fill;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _foreColor = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat>(
                () => _com_fill.ForeColor,
                n => new ColorFormat(n, comRelease, dispatcherGuard),
                dispatcherGuard);

            _backColor = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ColorFormat, ColorFormat>(
                () => _com_fill.BackColor,
                n => new ColorFormat(n, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        /// <summary>
        /// Unlike the other members, these two getters have no try block, so an error raised while
        /// getting a color wrapper reaches the caller as GetValue throws it.
        /// </summary>
        public IColorFormat BackColor => _backColor.GetValue();

        public IColorFormat ForeColor => _foreColor.GetValue();

        public PatternType Pattern
        {
            get
            {
                // The cast maps by numeric value, so PatternType and FillType must keep the
                // numbers of the COM enums; Patterned casts back the same way.
                try { return (PatternType)_com_fill.Pattern; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public float Transparency
        {
            [DebuggerStepThrough]
            get
            {
                try { return _com_fill.Transparency; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }

            [DebuggerStepThrough]
            set
            {
                try { _com_fill.Transparency = value; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public FillType Type
        {
            get
            {
                try { return (FillType)_com_fill.Type; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        public bool Visible
        {
            get
            {
                // Only msoTrue reads as visible, and the setter writes only msoTrue or msoFalse.
                try { return _com_fill.Visible == Microsoft.Office.Core.MsoTriState.msoTrue; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
            set
            {
                try { _com_fill.Visible = value ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse; }
                catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
            }
        }

        /// <summary>
        /// If you want to guarantee success you MUST call this method from the thread service owner thread (the thread on which Service::Initialize was called).
        /// </summary>
        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // A repeat call returns here, so the COM fill is released and the two color holders
            // are disposed on one pass only.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_fill);

            _foreColor.Dispose();
            _backColor.Dispose();
        }

        public void Patterned(PatternType pattern)
        {
            // The pattern is cast to MsoPatternType by number before it reaches COM.
            try { _com_fill.Patterned((Microsoft.Office.Core.MsoPatternType)pattern); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        public void Solid()
        {
            try { _com_fill.Solid(); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }

        public void UserPicture(string pictureFile)
        {
            // The path string goes to COM unchanged, and any COM failure on it comes back wrapped.
            try { _com_fill.UserPicture(pictureFile); }
            catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
        }
    }
}
