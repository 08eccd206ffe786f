/*
 * Adapts the shared ribbon handler to PowerPoint by turning a ribbon callback's COM context into a
 * window handle.
 */
using System;
using System.Threading;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
	public sealed class SyncContextPowerPointRibbonHandler : SyncContextRibbonHandler
	{
		public SyncContextPowerPointRibbonHandler(
			SynchronizationContext syncContext,
			Office.IThreadContextGateway threadDpiContext,
			IRibbonHandler ribbonHandler)
			: base(syncContext, threadDpiContext, ribbonHandler) { }

		protected override int WindowFromContext(object com_context)
		{
			var documentWindow = com_context as global::Microsoft.Office.Interop.PowerPoint.DocumentWindow;
			// Any context other than a PowerPoint DocumentWindow, null included, throws. Otherwise
			// the window's HWND is returned as an int.
			if (!(com_context is global::Microsoft.Office.Interop.PowerPoint.DocumentWindow))
				throw new InvalidOperationException("Expected a document window");
			
			int hwnd = documentWindow.HWND;
			return hwnd;
		}
	}
}
