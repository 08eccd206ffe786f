using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Core;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.Office
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff861635.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.GlowFormat</see>.
	/// When the instance is disposed the native/COM interface is released.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/office/ff745986.aspx">Shadow & Reflection & Glow objects reference</seealso>
	/// <seealso cref="MSO::GlowFormat"/>
	[CLSCompliant(false)]
	internal class GlowFormat : IGlowFormat
	{
		/// <summary>
		/// Takes ownership of the native glow. The colour wrapper is created only on first access
		/// and is disposed with this glow.
		/// </summary>
		public GlowFormat(MSO::GlowFormat com_glow, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
		{
			_com_glow = com_glow ?? throw new ArgumentNullException(nameof(com_glow));
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			// The colour is wrapped as ColorFormat, not ColorFormat as the fill colours
			// are.
			_color = new LazyDisposableComObject<MSO::ColorFormat, ColorFormat>(() => _com_glow.Color, n => new ColorFormat(n, comRelease, dispatcherGuard), _dispatcherGuard);
		}

		#region GlowFormat Members
		/// <summary>
		/// PowerPoint.XP <b>doesn't</b> support the property: Color
		/// <dynamicDuckType type="IGlowFormat" />
		/// </summary>
		public IColorFormat Color
		{
			get
			{
				// The same cached wrapper is returned each time and is owned by this glow; callers
				// must not dispose it.
				return _color.GetValue();
			}
		}

		/// <summary>
		/// PowerPoint.XP <b>doesn't</b> support the property: Radius
		/// <dynamicDuckType type="IGlowFormat" />
		/// </summary>
		public float Radius
		{
			get
			{
				try
				{
					return _com_glow.Radius;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_glow.Radius = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}

		/// <summary>
		/// PowerPoint.XP <b>doesn't</b> support the property: Transparency
		/// <dynamicDuckType type="IGlowFormat" />
		/// </summary>
		public float Transparency
		{
			get
			{
				try
				{
					return _com_glow.Transparency;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_glow.Transparency = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			// Checked before the disposed flag, so even a repeat Dispose from the wrong thread
			// fails here.
			_dispatcherGuard.CheckDispatcher();

			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			{
				// The colour wrapper goes first, while the glow it came from is still held.
				_color.Dispose();
				Marshal.IfComObjectThenRelease(_com_glow);
			}
		}
		#endregion

		readonly LazyDisposableComObject<MSO::ColorFormat, ColorFormat> _color;
		readonly MSO.GlowFormat _com_glow;
		readonly IDispatcherGuard _dispatcherGuard;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
