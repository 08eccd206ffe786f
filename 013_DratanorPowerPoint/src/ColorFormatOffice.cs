/*
 * Wraps an Office ColorFormat COM object as IColorFormat with a single integer colour property
 * that forwards to the COM RGB value. Any COM failure is wrapped via ExceptionWrapper, and Dispose
 * releases the object once.
 */
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using MSO = Microsoft.Office.Core;
using System;
using System.Collections.Immutable;

namespace Dratanor.PowerPoint
{
	/// <summary>
	/// Wraps <see href="https://msdn.microsoft.com/en-us/library/office/ff822707.aspx?f=255&MSPPError=-2147217396">Microsoft.Office.Core.ColorFormat</see>.
	/// When the instance is disposed the native/COM interface is released.
	/// </summary>
	/// <seealso href="https://msdn.microsoft.com/en-us/library/office/ff746438.aspx">ColorFormat2 object reference</seealso>
	/// <seealso cref="MSO::ColorFormat"/>
	[CLSCompliant(false)]
	internal class ColorFormatOffice : IColorFormat
	{
		public ColorFormatOffice(MSO::ColorFormat com_color, ISharedServices services)
		{
			_com_color = com_color ?? throw new ArgumentNullException(nameof(com_color));
			_services = services ?? throw new ArgumentNullException(nameof(services));
		}

		#region ColorFormat Members
		/// <summary>
		/// <dynamicDuckType type="IColorFormat" />
		/// </summary>
		public int BGR
		{
			get
			{
				try
				{
					// No conversion happens here, and the integer has red in its lowest byte:
					// 0x00FF00 (65280) is pure green and 0x0000FF (255) is pure red.
					return _com_color.RGB;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
			set
			{
				try
				{
					_com_color.RGB = value;
				}
				catch (Exception e) { throw ExceptionWrapper.WrapException(e); }
			}
		}
		#endregion

		#region Interfaces: IDisposable
		public void Dispose()
		{
			// Checking the dispatcher first means even a second, otherwise no-op Dispose goes
			// through the guard before the flag short-circuits.
			_services.DispatcherGuard.CheckDispatcher();

			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			Marshal.IfComObjectThenRelease(_com_color);
		}
		#endregion

		readonly MSO.ColorFormat _com_color;
		readonly ISharedServices _services;
		readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
	}
}
