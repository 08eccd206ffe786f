/*
 * Creates an IMouseCaptureService for a UIElement root and a CaptureMode; capture stealing is
 * allowed unless false is passed.
 */
using System.Windows;
using System.Windows.Input;

namespace Dratanor.Library {
	public interface IMouseCaptureServiceFactory {
		IMouseCaptureService Create<T>(
			T rootElement, CaptureMode mode, bool allowCaptureSteal = true)
			where T : UIElement;
	}
}
