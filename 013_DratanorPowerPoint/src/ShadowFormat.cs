/*
 * Wraps a PowerPoint shadow-format COM object as IShadowFormat, passing each property read and
 * write straight through and rethrowing any failure as the result of
 * ExceptionWrapper.WrapException. Tri-state COM flags are mapped to bool, and enum properties are
 * cast numerically between this library's types and the Office ones. The fore color is exposed
 * through a LazyDisposableComObject that wraps the COM ColorFormat in a ColorFormat sharing the
 * same release and dispatcher services. Dispose disposes that holder and then releases the shadow
 * object.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.InteropServices;
using PPT = Microsoft.Office.Interop.PowerPoint;
using MO = Microsoft.Office.Core;

namespace Dratanor.PowerPoint
{
	internal class ShadowFormat : IShadowFormat,
	                              IDisposable
	{
		public ShadowFormat(PPT.ShadowFormat com_shadow, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			// A null shadow is refused here, so every property can use _com_shadow without a
			// check.
			_com_shadow = com_shadow ?? throw new ArgumentNullException(nameof(com_shadow));
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;
			// The factory reads ForeColor from the constructor argument, which is the same
			// reference stored in _com_shadow.
			_foreColor = new LazyDisposableComObject<PPT.ColorFormat, ColorFormat>(
				() => com_shadow.ForeColor,
				n => new ColorFormat(n, comRelease, dispatcherGuard),
				dispatcherGuard);
		}

		public float Blur
		{
			get
			{
				try
				{
					return _com_shadow.Blur;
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
					_com_shadow.Blur = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public IColorFormat ForeColor => _foreColor.GetValue();

		public bool Obscured
		{
			get
			{
				try
				{
					// Only msoTrue maps to true; msoFalse and any other tri-state value, such as
					// the mixed state, read as false.
					return _com_shadow.Obscured == MO.MsoTriState.msoTrue;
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
					// Writes only ever use msoTrue or msoFalse, so reading a mixed value and
					// writing it back stores msoFalse.
					_com_shadow.Obscured = value ? MO.MsoTriState.msoTrue : MO.MsoTriState.msoFalse;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public float OffsetX
		{
			get
			{
				try
				{
					return _com_shadow.OffsetX;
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
					_com_shadow.OffsetX = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public float OffsetY
		{
			get
			{
				try
				{
					return _com_shadow.OffsetY;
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
					_com_shadow.OffsetY = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public bool RotateWithShape
		{
			get
			{
				try
				{
					// As with Obscured, only msoTrue reads as true.
					return _com_shadow.RotateWithShape == MO.MsoTriState.msoTrue;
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
					_com_shadow.RotateWithShape = value ? MO.MsoTriState.msoTrue : MO.MsoTriState.msoFalse;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public float Size
		{
			get
			{
				try
				{
					return _com_shadow.Size;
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
					_com_shadow.Size = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public ShadowStyle Style
		{
			get
			{
				try
				{
					// The cast keeps the numeric value, so each ShadowStyle member has to share
					// its number with the matching MsoShadowStyle member for the mapping to hold.
					return (ShadowStyle)_com_shadow.Style;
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
					_com_shadow.Style = (MO.MsoShadowStyle)value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public float Transparency
		{
			get
			{
				try
				{
					return _com_shadow.Transparency;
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
					_com_shadow.Transparency = value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public ShadowType Type
		{
			get
			{
				try
				{
					// ShadowType is mapped to and from MsoShadowType by the same numeric cast,
					// with no range check.
					return (ShadowType)_com_shadow.Type;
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
					_com_shadow.Type = (MO.MsoShadowType)value;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		public bool Visible
		{
			get
			{
				try
				{
					// A mixed or other non-msoTrue state reads as not visible.
					return _com_shadow.Visible == MO.MsoTriState.msoTrue;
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
					_com_shadow.Visible = value ? MO.MsoTriState.msoTrue : MO.MsoTriState.msoFalse;
				}
				catch (Exception ex)
				{
					throw ExceptionWrapper.WrapException(ex);
				}
			}
		}

		/// <summary>
		/// Set by the first Dispose; when CompareExchangeTo(true) returns true, later calls return
		/// early.
		/// </summary>
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);

		private readonly PPT.ShadowFormat _com_shadow;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly LazyDisposableComObject<PPT.ColorFormat, ColorFormat> _foreColor;

		public void Dispose()
		{
			// The dispatcher is checked before the disposed flag, so a repeated Dispose still goes
			// through the check.
			_dispatcherGuard.CheckDispatcher();
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			// The fore-color holder is disposed before the shadow it was read from is released.
			_foreColor.Dispose();
			_comRelease.IfComObjectThenRelease(_com_shadow);
		}
	}
}
