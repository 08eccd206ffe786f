using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Core;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.Office
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff861678.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.FillFormat</see>.
	/// When the instance is disposed the native/COM interface is released.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/library/office/ff746815">FillFormat2 object reference</seealso>
	/// <seealso cref="MSO::FillFormat"/>
	[CLSCompliant(false)]
	internal sealed class FillFormat2 : IFillFormat
	{
		/// <summary>
		/// Takes ownership of the native fill. Both colour wrappers are created only on first
		/// access and are disposed with this fill.
		/// </summary>
		public FillFormat2(MSO::FillFormat com_fill, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_fill = com_fill ?? throw new ArgumentNullException(nameof(com_fill));
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			// Fore and back colours are separate lazy objects, so reading one never fetches the
			// other from the native side.
			_foreColor = new LazyDisposableComObject<MSO::ColorFormat, ColorFormat>(() => _com_fill.ForeColor, n => new ColorFormat(n, comRelease, dispatcherGuard), _dispatcherGuard);
			_backColor = new LazyDisposableComObject<MSO::ColorFormat, ColorFormat>(() => _com_fill.BackColor, n => new ColorFormat(n, comRelease, dispatcherGuard), _dispatcherGuard);
		}

		#region FillFormat2 Members
		/// <summary>
		/// PowerPoint.XP doesn't support the property: BackColor
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public IColorFormat BackColor
		{
			get
			{
				// The same cached wrapper is returned each time and is owned by this fill; callers
				// must not dispose it.
				return _backColor.GetValue();
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: ForeColor
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public IColorFormat ForeColor
		{
			get
			{
				return _foreColor.GetValue();
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: Pattern
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public PatternType Pattern
		{
			get
			{
				try
				{
					// Direct cast, so PatternType must keep the native pattern numbering.
					return (PatternType)_com_fill.Pattern;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public float Transparency
		{
			get
			{
				try
				{
					return _com_fill.Transparency;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_fill.Transparency = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP doesn't support the property: Type
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public FillType Type
		{
			get
			{
				try
				{
					// Read-only; the fill type changes through Solid, Patterned or UserPicture.
					return (FillType)_com_fill.Type;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public bool Visible
		{
			get
			{
				try
				{
					// Only msoTrue counts as visible; a mixed value reads as false.
					return _com_fill.Visible == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_fill.Visible = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP <b>doesn't</b> support the method: Patterned
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public void Patterned(PatternType pattern)
		{
			try
			{
				_com_fill.Patterned((MSO::MsoPatternType)pattern);
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}

		/// <summary>
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public void Solid()
		{
			try
			{
				_com_fill.Solid();
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}

		/// <summary>
		/// <dynamicDuckType type="IFillFormat" />
		/// </summary>
		public void UserPicture(string pictureFile)
		{
			try
			{
				// The path goes straight to the native call; a missing or unreadable file shows up
				// as the wrapped native error.
				_com_fill.UserPicture(pictureFile);
			}
			catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			// Checked before the disposed flag, so even a repeat Dispose from the wrong thread
			// fails here.
			_dispatcherGuard.CheckDispatcher();

			// Only the first call gets past this check, so nothing below runs twice.
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			{
				// The fill is released before its colour wrappers, unlike the other wrappers here,
				// which dispose children first.
				Marshal.IfComObjectThenRelease(_com_fill);
				_foreColor.Dispose();
				_backColor.Dispose();
			}
		}
		#endregion

		readonly LazyDisposableComObject<MSO::ColorFormat, ColorFormat> _backColor;
		readonly MSO::FillFormat _com_fill;
		readonly LazyDisposableComObject<MSO::ColorFormat, ColorFormat> _foreColor;
		readonly IDispatcherGuard _dispatcherGuard;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
