/*
 * Wraps a host TextFrame2 behind the library's ITextFrame2, turning each property get or set into
 * one host call whose errors are rethrown through ExceptionWrapper.WrapException. Enum properties
 * convert by numeric cast in both directions, and WordWrap maps between bool and the host
 * tri-state. The column and text range wrappers are built lazily from host objects fetched on
 * demand, share this frame's release helper and dispatcher guard, and are disposed along with the
 * frame. An InvalidObjectException while reaching either wrapper disposes the whole frame before
 * it propagates.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint {
    internal sealed class TextFrame2 : ITextFrame2, IDisposable {
        readonly Microsoft.Office.Interop.PowerPoint.TextFrame2 _com_textFrame2;
        readonly IComRelease _comRelease;
        readonly IDispatcherGuard _dispatcherGuard;
        /// <summary>
        /// Set by the first Dispose so that later calls skip the release work.
        /// </summary>
        readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        /// <summary>
        /// Lazy holders: nothing is fetched from the host frame until GetValue is called.
        /// </summary>
        readonly LazyDisposableComObject<Microsoft.Office.Core.TextColumn2, Dratanor.Office.TextColumn2> _column;
        readonly LazyDisposableComObject<Microsoft.Office.Core.TextRange2, Dratanor.Office.TextRange2> _textRange;

        public TextFrame2(Microsoft.Office.Interop.PowerPoint.TextFrame2 com_textFrame2, IComRelease comRelease, IDispatcherGuard dispatcherGuard) {
            // Only the host frame is null-checked; comRelease and dispatcherGuard are stored as
            // given.
            if (com_textFrame2 == null)
                throw new ArgumentNullException("com_textFrame2");

            _com_textFrame2 = com_textFrame2;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The factory lambdas capture the constructor's comRelease and dispatcherGuard
            // parameters, so child wrappers share this frame's release helper and guard.
            _column = new LazyDisposableComObject<Microsoft.Office.Core.TextColumn2, Dratanor.Office.TextColumn2>(
                () => _com_textFrame2.Column,
                (column) => new Dratanor.Office.TextColumn2(column, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            // The text range wrapper is the library's Office.TextRange2, handed out as ITextRange
            // by the TextRange property.
            _textRange = new LazyDisposableComObject<Microsoft.Office.Core.TextRange2, Dratanor.Office.TextRange2>(
                () => _com_textFrame2.TextRange,
                (textRange) => new Dratanor.Office.TextRange2(textRange, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);
        }

        #region ITextFrame2 Members

        public AutoSize AutoSize {
            get {
                try {
                    // Cast by number: each library AutoSize value must share its integer with the
                    // matching MsoAutoSize member, and the setter casts the other way.
                    return (AutoSize)_com_textFrame2.AutoSize;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.AutoSize = (Microsoft.Office.Core.MsoAutoSize)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ITextColumn2 Column {
            get {
                try {
                    // InvalidObjectException disposes this frame, releasing the host frame and
                    // both lazy wrappers, then rethrows it unwrapped; any other exception from
                    // GetValue is not caught here.
                    return _column.GetValue();
                } catch (InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public HorizontalAnchor HorizontalAnchor {
            get {
                try {
                    return (HorizontalAnchor)_com_textFrame2.HorizontalAnchor;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.HorizontalAnchor = (Microsoft.Office.Core.MsoHorizontalAnchor)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Margins are floats passed to and from the host with no conversion or range check.
        /// </summary>
        public float MarginBottom {
            get {
                try {
                    return _com_textFrame2.MarginBottom;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.MarginBottom = value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float MarginLeft {
            get {
                try {
                    return _com_textFrame2.MarginLeft;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.MarginLeft = value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float MarginRight {
            get {
                try {
                    return _com_textFrame2.MarginRight;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.MarginRight = value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public float MarginTop {
            get {
                try {
                    return _com_textFrame2.MarginTop;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.MarginTop = value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// Like the other enum properties, Orientation relies on equal integer values between
        /// TextOrientation and MsoTextOrientation.
        /// </summary>
        public TextOrientation Orientation {
            get {
                try {
                    return (TextOrientation)_com_textFrame2.Orientation;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.Orientation = (Microsoft.Office.Core.MsoTextOrientation)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public ITextRange TextRange {
            get {
                try {
                    // Same handling as Column: an invalid object tears down the whole frame before
                    // the exception continues.
                    return _textRange.GetValue();
                } catch (InvalidObjectException) {
                    Dispose();
                    throw;
                }
            }
        }

        public VerticalAnchor VerticalAnchor {
            get {
                try {
                    return (VerticalAnchor)_com_textFrame2.VerticalAnchor;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.VerticalAnchor = (Microsoft.Office.Core.MsoVerticalAnchor)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public WarpFormat WarpFormat {
            get {
                try {
                    return (WarpFormat)_com_textFrame2.WarpFormat;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.WarpFormat = (Microsoft.Office.Core.MsoWarpFormat)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        /// <summary>
        /// PresetTextEffect and MsoPresetTextEffect are cast by number in both directions, as with
        /// WarpFormat above.
        /// </summary>
        public PresetTextEffect WordArtFormat {
            get {
                try {
                    return (PresetTextEffect)_com_textFrame2.WordArtFormat;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    _com_textFrame2.WordArtFormat = (Microsoft.Office.Core.MsoPresetTextEffect)value;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        public bool WordWrap {
            get {
                try {
                    // Only msoTrue reads as true; msoFalse and every other tri-state value, such
                    // as a mixed state, read as false.
                    return _com_textFrame2.WordWrap == Microsoft.Office.Core.MsoTriState.msoTrue;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
            set {
                try {
                    // Writes only msoTrue or msoFalse, so a mixed state read as false becomes an
                    // explicit false when written back.
                    _com_textFrame2.WordWrap = value ? Microsoft.Office.Core.MsoTriState.msoTrue : Microsoft.Office.Core.MsoTriState.msoFalse;
                } catch (Exception ex) {
                    throw ExceptionWrapper.WrapException(ex);
                }
            }
        }

        #endregion

        /// <summary>
        /// Checks the dispatcher, returns early on a repeat call, then releases the host frame
        /// before disposing the lazy column and text range wrappers.
        /// </summary>
        public void Dispose() {
            _dispatcherGuard.CheckDispatcher();
            if (_isDisposed.CompareExchangeTo(true))
                return;

            _comRelease.IfComObjectThenRelease(_com_textFrame2);
            _column.Dispose();
            _textRange.Dispose();
        }
    }
}
