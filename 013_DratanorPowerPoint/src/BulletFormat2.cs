/*
 * Adapts an Office bullet-format COM object to IBulletFormat. Each property reads or writes the
 * COM object directly and rethrows any failure through ExceptionWrapper.WrapException. Enum values
 * are converted by plain numeric casts, and Visible maps to and from MsoTriState. The bullet font
 * is wrapped as Font2 by a LazyDisposableComObject. Dispose tears down that font holder before
 * releasing the bullet COM object, and an interlocked flag turns later calls into no-ops.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Exceptions;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff746849.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.BulletFormat2</see>.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/office/ff745722.aspx">BulletFormat object reference</seealso>
	/// <seealso cref="MSO::BulletFormat2"/>
	[CLSCompliant(false)]
	internal sealed class BulletFormat2 : IBulletFormat
	{
		public BulletFormat2(MSO::BulletFormat2 com_bulletFormat, ISharedServices services)
		{
			_com_bulletFormat = com_bulletFormat ?? throw new ArgumentNullException(nameof(com_bulletFormat));
			_services = services ?? throw new ArgumentNullException(nameof(services));
			// The lambda reads the _com_bulletFormat field whenever the holder invokes it, so the
			// field must already be set, which the null check above ensures.
			_com_font = new LazyDisposableComObject<MSO::Font2, Font2>(() => _com_bulletFormat.Font, f => new Font2(f, services), services.DispatcherGuard);
		}

		#region BulletFormat2 Members
		/// <summary>
		/// <dynamicDuckType type="IBulletFormat"/>
		/// </summary>
		public int Character
		{
			get
			{
				try
				{
					return _com_bulletFormat.Character;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_bulletFormat.Character = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// Gets the font attributes for the bulleted text range.
		/// </summary>
		/// <seealso href="https://msdn.microsoft.com/en-us/library/office/ff745067.aspx">BulletFormat.Font property</seealso>
		/// <returns>Read-only.</returns>
		/// <dynamicDuckType type="IBulletFormat"/>
		public IFont Font
		{
			get
			{
				return _com_font.GetValue();
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IBulletFormat"/>
		/// </summary>
		public BulletStyle Style
		{
			get
			{
				try
				{
					// The cast copies the numeric value unchecked, so a style the BulletStyle enum
					// does not name still comes back as that number rather than failing.
					return (BulletStyle)_com_bulletFormat.Style;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_bulletFormat.Style = (MSO.MsoNumberedBulletStyle)value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IBulletFormat"/>
		/// </summary>
		public BulletType Type
		{
			get
			{
				try
				{
					return (BulletType)_com_bulletFormat.Type;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_bulletFormat.Type = (MSO::MsoBulletType)value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// <dynamicDuckType type="IBulletFormat"/>
		/// </summary>
		public bool Visible
		{
			get
			{
				try
				{
					// Only msoTrue reads as true; msoFalse and msoTriStateMixed both read as
					// false.
					return _com_bulletFormat.Visible == MSO::MsoTriState.msoTrue;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					// Writing always sets a definite state, so a mixed value read as false and
					// written back becomes msoFalse.
					_com_bulletFormat.Visible = value ? MSO::MsoTriState.msoTrue : MSO::MsoTriState.msoFalse;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			// Dispose returns here when the flag was already set, so the font holder and the COM
			// object are released at most once.
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			{
				// The font holder is disposed before the bullet COM object is released, since its
				// factory obtains the font through that bullet object.
				_com_font.Dispose();
				Marshal.IfComObjectThenRelease(_com_bulletFormat);
			}
		}
		#endregion

		readonly LazyDisposableComObject<MSO::Font2, Font2> _com_font;
		MSO::BulletFormat2 _com_bulletFormat;
		ISharedServices _services;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
