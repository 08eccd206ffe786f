using System.Windows;
using System.Windows.Input;

namespace Dratanor.Library {
	/// <summary>
	/// Creates a mouse capture service for an element.
	/// </summary>
	public sealed class MouseCaptureServiceFactory : IMouseCaptureServiceFactory {
		public IMouseCaptureService Create<T>(T rootElement, CaptureMode mode, bool allowCaptureSteal = true)
			where T : UIElement {
			return new MouseCaptureService<T>(rootElement, mode, allowCaptureSteal);
		}
	}
}
