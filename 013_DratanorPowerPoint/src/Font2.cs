/*
 * Adapts an Office Font2 COM object to IFont. Scalar properties forward to the COM font inside try
 * blocks that rethrow through ExceptionWrapper. Tri-state flags collapse to bool, with only
 * msoTrue counting as true, and Underline is reduced to single-line versus none. The fill is
 * produced on demand through a LazyDisposableComObject that wraps the font's Fill in FillFormat2.
 * An InvalidObjectException from the fill disposes this whole wrapper, and Dispose releases the
 * COM font and then the fill holder, once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.Office
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff862932.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.Font2</see>.
	/// When the instance is disposed the native/COM interface is released.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/office/ff746501.aspx">Font2 object reference</seealso>
	/// <seealso cref="MSO::Font2"/>
	[CLSCompliant(false)]
	internal sealed class Font2 : IFont
	{
		public Font2(MSO::Font2 com_font, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_font = com_font ?? throw new ArgumentNullException(nameof(com_font));
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			// The factory closes over comRelease and dispatcherGuard and reads _com_font when
			// invoked, so each FillFormat2 shares this font's guard.
			_fill = new LazyDisposableComObject<MSO::FillFormat, FillFormat2>(() => _com_font.Fill, n => new FillFormat2(n, comRelease, dispatcherGuard), _dispatcherGuard);
		}

		#region Font2 Members
		/// <summary>
		/// How far the text is raised (positive) or lowered (negative), as a share of the font size.
		/// </summary>
		public float BaselineOffset
		{
			get
			{
				try { return _com_font.BaselineOffset; }
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try { _com_font.BaselineOffset = value; }
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public bool Bold
		{
			get
			{
				try
				{
					// msoTriStateMixed, as on a range with both bold and plain text, reads as
					// false, the same as msoFalse.
					return _com_font.Bold == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_font.Bold = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public IFillFormat Fill
		{
			get
			{
				try
				{
					// Only InvalidObjectException is caught; other exceptions from GetValue pass
					// through without ExceptionWrapper.
					return _fill.GetValue();
				}
				catch (InvalidObjectException)
				{
					// Disposing releases the font COM object and the fill holder before the same
					// exception is rethrown unchanged.
					Dispose();
					throw;
				}
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public bool Italic
		{
			get
			{
				try
				{
					return _com_font.Italic == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_font.Italic = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public string Name
		{
			get
			{
				try
				{
					return _com_font.Name;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_font.Name = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public float Size
		{
			get
			{
				try
				{
					return _com_font.Size;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_font.Size = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public bool StrikeThrough
		{
			get
			{
				try
				{
					return _com_font.StrikeThrough == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_font.StrikeThrough = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IFont" />
		/// </summary>
		public bool Underline
		{
			get
			{
				try
				{
					// Any underline other than a single line, such as a double underline, reads as
					// false.
					return _com_font.UnderlineStyle == MSO::MsoTextUnderlineType.msoUnderlineSingleLine;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					// False writes msoNoUnderline, so a double underline that is read as false and
					// written back is removed.
					_com_font.UnderlineStyle = value ? MSO::MsoTextUnderlineType.msoUnderlineSingleLine : MSO::MsoTextUnderlineType.msoNoUnderline;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			// The guard is checked before the disposed flag, so repeat calls still pass through
			// it.
			_dispatcherGuard.CheckDispatcher();

			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			{
				// Here the COM font is released first and the fill holder second, the reverse of
				// the child-first order in ParagraphFormat2.
				Marshal.IfComObjectThenRelease(_com_font);
				_fill.Dispose();
			}
		}
		#endregion

		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
		readonly LazyDisposableComObject<MSO::FillFormat, FillFormat2> _fill;
		readonly MSO::Font2 _com_font;
		readonly IDispatcherGuard _dispatcherGuard;
	}
}
