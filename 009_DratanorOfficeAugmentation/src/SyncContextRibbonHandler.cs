/*
 * Adapts ribbon callbacks, which arrive with a string control id and a host context object, into
 * calls on an inner IRibbonHandler that take a window value instead. Each callback first resolves
 * the window through the abstract WindowFromContext, then installs the stored
 * SynchronizationContext and thread DPI context on the calling thread, and only then forwards to
 * the inner handler. Ids that parse as RepurposedCommandID go to the repurposed-command interface
 * of the same inner handler; other ids go to its custom-button methods. Invalidation streams and
 * the ribbon structure pass straight through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Threading;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office.Primitives;
using Dratanor.Office.Repurposing;
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Augmentation {

	/// <summary>
	/// Subclasses supply only the context-to-window mapping; every other member is implemented
	/// here.
	/// </summary>
	public abstract class SyncContextRibbonHandler : Dratanor.Office.IRibbonHandler, INativeRepurposedRibbonCommandHandler,
		INativeCustomRibbonCommandHandler {

		/// <summary>
		/// Receives every forwarded callback and is also cast to IRepurposedRibbonCommandHandler
		/// for repurposed ids.
		/// </summary>
		private readonly IRibbonHandler _rootHandler;
		/// <summary>
		/// Installed on whichever thread makes a callback, so code run by the inner handler sees
		/// this context as current.
		/// </summary>
		private readonly SynchronizationContext _syncContext;
		private readonly IThreadContextGateway _threadDpiContext;


		public SyncContextRibbonHandler(SynchronizationContext syncContext, IThreadContextGateway threadDpiContext,
			IRibbonHandler rootHandler) {
			_syncContext = syncContext ?? throw new ArgumentNullException(nameof(syncContext));
			_threadDpiContext = threadDpiContext ?? throw new ArgumentNullException(nameof(threadDpiContext));
			_rootHandler = rootHandler ?? throw new ArgumentNullException(nameof(rootHandler));
		}

		// The inner handler is cast to IRepurposedRibbonCommandHandler with no check, so a handler
		// that lacks it fails with InvalidCastException. The same cast is repeated in every
		// repurposed-command path.
		public IObservable<RepurposedCommandID> RepurposedCommandInvalidated =>
			((IRepurposedRibbonCommandHandler)_rootHandler).RepurposedCommandInvalidated;

		public IObservable<string> RibbonButtonInvalidated => _rootHandler.RibbonButtonInvalidated;

		public IObservable<string> RibbonToggleButtonInvalidated => _rootHandler.RibbonToggleButtonInvalidated;

		public IObservable<Unit> RibbonInvalidated => _rootHandler.RibbonInvalidated;

		/// <summary>
		/// The context is replaced, not restored afterwards, so the calling thread keeps
		/// _syncContext once any callback has run.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetSynchronizationContext() => SynchronizationContext.SetSynchronizationContext(_syncContext);

		public bool GetEnabled(string id, object com_context) {
			// A missing context reports the control as disabled without reaching the inner handler
			// or changing thread state.
			if (com_context is null) {
				return false;
			}

			var hwnd = WindowFromContext(com_context);

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			// Enum.TryParse also accepts numeric strings, so an id such as "12" takes the
			// repurposed branch even if that value is not a named member; an unmatched name falls
			// back to the custom-button path instead of throwing.
			return Enum.TryParse(id, out RepurposedCommandID mso)
				? ((IRepurposedRibbonCommandHandler)_rootHandler).GetRepurposedCommandEnabled(mso, hwnd)
				: _rootHandler.GetCustomButtonEnabled(id, hwnd);
		}

		public Bitmap GetImage(string id, object com_context) {
			// Unlike the event handlers, the getters still forward when the context is null,
			// passing no window to the inner handler.
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomButtonImage(id, hwnd);
		}

		public string GetKeytip(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomButtonKeytip(id, hwnd);
		}

		public string GetScreentip(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomButtonScreentip(id, hwnd);
		}

		public bool GetShowImage(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetShowCustomButtonImage(id, hwnd);
		}

		/// <summary>
		/// Forwarded without setting either thread context, since it takes no context object.
		/// </summary>
		public IEnumerable<IElement> GetStructure() => _rootHandler.GetStructure();

		public bool GetGroupIsVisible(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetGroupIsVisible(id, hwnd);
		}

		public string GetLabel(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomButtonLabel(id, hwnd);
		}

		public bool GetToggleButtonPressed(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomToggleButtonPressed(id, hwnd);
		}

		public void OnToggleButtonPressed(string id, object com_context, bool isPressed) {
			// A press without a context is dropped silently, so the inner handler never sees it.
			if (com_context is null) {
				return;
			}

			var hwnd = WindowFromContext(com_context);

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			_rootHandler.OnCustomToggleButtonPressed(id, hwnd, isPressed);
		}

		public string GetSupertip(string id, object com_context) {
			var hwnd = HwndFromContext(com_context);
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			return _rootHandler.GetCustomButtonSupertip(id, hwnd);
		}

		public void OnButtonPressed(string id, object com_context) {
			if (com_context is null) {
				return;
			}

			var hwnd = WindowFromContext(com_context);

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			_rootHandler.OnCustomButtonPressed(id, hwnd);
		}

		public void OnDropDownOptionSelected(string id, object com_context, string selectedID, int selectedIndex) {
			if (com_context is null) {
				return;
			}

			var hwnd = WindowFromContext(com_context);

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			_rootHandler.OnCustomDropDownOptionSelected(id, hwnd, selectedID, selectedIndex);
		}

		public void OnRepurposedButtonPressed(string id, object com_context, out bool cancelDefault) {
			if (com_context is null) {
				// With no context the default action is left uncancelled and the inner handler is
				// not called.
				cancelDefault = false;
				return;
			}
			
			var hwnd = WindowFromContext(com_context);

			// Here an unknown id throws instead of falling back, and only after the window has
			// already been resolved.
			if (!Enum.TryParse(id, out RepurposedCommandID mso)) {
				throw new InvalidOperationException("Unknown repurposable command");
			}

			// Both thread contexts are set just before the forward, so a throw above leaves the
			// thread untouched.
			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			((IRepurposedRibbonCommandHandler)_rootHandler).OnRepurposedButtonPressed(mso, hwnd, out cancelDefault);
		}

		public void OnRepurposedCheckboxToggled(string id, object com_context, bool pressed) {
			if (com_context is null) {
				return;
			}
			
			var hwnd = WindowFromContext(com_context);

			// Same parsing rule as for repurposed button presses: an id that does not parse
			// throws.
			if (!Enum.TryParse(id, out RepurposedCommandID mso)) {
				throw new InvalidOperationException("Unknown repurposable command");
			}

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			((IRepurposedRibbonCommandHandler)_rootHandler).OnRepurposedCheckboxToggled(mso, hwnd, pressed);
		}

		public void OnRepurposedToggleButtonToggled(string id, object com_context, bool pressed, out bool cancelDefault) {
			if (com_context is null) {
				// Same null handling as for repurposed buttons: the default action stays
				// uncancelled.
				cancelDefault = false;
				return;
			}
			
			var hwnd = WindowFromContext(com_context);

			if (!Enum.TryParse(id, out RepurposedCommandID mso)) {
				throw new InvalidOperationException("Unknown repurposable command");
			}

			SetSynchronizationContext();
			_threadDpiContext.SetThreadContext();
			((IRepurposedRibbonCommandHandler)_rootHandler).OnRepurposedToggleButtonToggled(mso, hwnd, pressed, out cancelDefault);
		}

		/// <summary>
		/// The window of the context, or none when the host passes no context.
		/// </summary>
		private IntPtr? HwndFromContext(object com_context) => com_context is null ? null : WindowFromContext(com_context);

		/// <summary>
		/// Every shown caller checks the context for null first, so implementations only receive
		/// non-null contexts.
		/// </summary>
		protected abstract int WindowFromContext(object com_context);
	}

}
