/*
 * Receives PowerPoint application events on the dispatcher thread, sets the thread context and
 * turns the raw COM arguments into the library's wrapper objects. The wrappers are then forwarded
 * to Application's On... methods. Each handler follows the same pattern: it wraps through the
 * presentation collection using an out flag that reports whether a wrapper took ownership of the
 * RCW, and in finally it releases every RCW that no wrapper took. Exceptions go to the Office
 * exception handler instead of propagating into PowerPoint. Listeners are attached in the
 * constructor and removed once in Dispose.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.Foundation;

namespace Dratanor.PowerPoint
{
	internal sealed partial class ApplicationEventHandler : IDisposable
	{
		private readonly Application _application;
		private readonly Microsoft.Office.Interop.PowerPoint.Application _com_application;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly IOfficeExceptionHandler _exceptionHandler;
		private readonly IThreadContextGateway _threadContextGateway;
		/// <summary>
		/// A plain bool rather than an interlocked flag; only the first Dispose call removes the
		/// listeners.
		/// </summary>
		private bool _isDisposed;

		internal ApplicationEventHandler(Application application,
			Microsoft.Office.Interop.PowerPoint.Application com_application, IOfficeExceptionHandler exceptionHandler,
			IComRelease comRelease, IDispatcherGuard dispatcherGuard, IThreadContextGateway threadContextGateway)
		{
			_application = application;
			_com_application = com_application;
			_exceptionHandler = exceptionHandler;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;
			_threadContextGateway = threadContextGateway;

			// Attached during construction, so callbacks may arrive as soon as this constructor
			// returns.
			ListenersAdd();
		}

		private void Application_ColorSchemeChanged(Microsoft.Office.Interop.PowerPoint.SlideRange com_slideRange)
		{
			_dispatcherGuard.CheckDispatcher();

			// Sets the thread context before any wrapper is built or any listener runs; every
			// handler does this right after the dispatcher check.
			SetSynchronizationContext();

			bool isSlideRangeParentConsumed = false;
			bool isSlideRangeConsumed = false;

			// The parent is held as dynamic and cast to a presentation inside the try. A parent
			// that is not a presentation throws there and is passed to the exception handler.
			dynamic com_parent = com_slideRange.Parent;
			ISlideRange slideRange = null;

			try
			{
				Microsoft.Office.Interop.PowerPoint.Presentation com_presentation =
					(Microsoft.Office.Interop.PowerPoint.Presentation)com_parent;
				Presentation presentation = _application.Presentations.GetWrapped(com_presentation,
					out isSlideRangeParentConsumed);

				slideRange = presentation.GetWrapped(com_slideRange, out isSlideRangeConsumed);

				// The presentation is notified before the application-level event is raised.
				presentation.OnColorSchemeChanged();
				_application.OnColorSchemeChanged(slideRange);
			}
			catch (Exception ex)
			{
				_exceptionHandler.HandleException(ex);
			}
			finally
			{
				// These must be freed from the outside-in because they are both linked using RCWs:
				if (!isSlideRangeParentConsumed)
				{
					_comRelease.IfComObjectThenRelease(com_parent);
				}

				if (!isSlideRangeConsumed)
				{
					_comRelease.IfComObjectThenRelease(com_slideRange);
				}
				else if (slideRange != null)
				{
					// When the wrapper took the slide range, it is disposed here after both
					// notifications, so listeners cannot rely on the slide range once the event
					// returns.
					slideRange.Dispose();
				}
			}
		}

		/// <summary>
		/// Shared by the new-presentation and open-presentation events, so both raise the single
		/// NewOrOpenPresentation event.
		/// </summary>
		private void Application_NewOrOpenPresentation(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			bool was_wrapped = false;

			try
			{
				Presentation presentation = _application.Presentations.GetWrapped(com_presentation, out was_wrapped);

				_application.OnNewOrOpenPresentation(presentation);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!was_wrapped)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}
			}
		}

		private void Application_NewPresentation(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation)
		{
			Application_NewOrOpenPresentation(com_presentation);
		}

		private void Application_PresentationBeforeSave(
			Microsoft.Office.Interop.PowerPoint.Presentation com_presentation, ref bool cancel)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			bool was_wrapped = false;
			try
			{
				Presentation presentation = _application.Presentations.GetWrapped(com_presentation, out was_wrapped);

				// cancel is passed by ref so that a listener's cancel request flows back to
				// PowerPoint through this COM callback.
				_application.OnPresentationBeforeSave(presentation, ref cancel);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!was_wrapped)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}
			}
		}

		private void Application_PresentationCloseFinal(
			Microsoft.Office.Interop.PowerPoint.Presentation com_presentation)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			bool was_wrapped = false;
			try
			{
				Presentation presentation = _application.Presentations.GetWrapped(com_presentation, out was_wrapped);
				_application.OnPresentationCloseFinal(presentation);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!was_wrapped)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}
			}
		}

		private void Application_PresentationNewSlide(Microsoft.Office.Interop.PowerPoint.Slide com_slide)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			bool is_slide_consumed = false;
			bool is_presentatio_consumed = false;

			Presentation presentation;
			ISlide slide;
			object com_parent;

			try
			{
				// Reading Parent throws a COMException when the slide is stale, and the event is
				// then dropped without notifying anyone.
				com_parent = com_slide.Parent;
			}
			catch (COMException)
			{
				// For some reason we continue to get this event when the objects are stale.
				return;
			}

			try
			{
				Microsoft.Office.Interop.PowerPoint.Presentation com_presentation =
					(Microsoft.Office.Interop.PowerPoint.Presentation)com_parent;
				presentation = _application.Presentations.GetWrapped(com_presentation, out is_presentatio_consumed);

				slide = presentation.Slides.GetWrapped(com_slide, out is_slide_consumed);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
				// Returns before raising the event; finally still releases whichever RCWs no
				// wrapper took.
				return;
			}
			finally
			{
				if (!is_presentatio_consumed)
				{
					_comRelease.IfComObjectThenRelease(com_parent);
				}

				if (!is_slide_consumed)
				{
					_comRelease.IfComObjectThenRelease(com_slide);
				}
			}

			// Raised outside the try, after the RCW cleanup; OnPresentationNewSlide catches
			// listener exceptions itself.
			_application.OnPresentationNewSlide(presentation, slide);
		}

		private void Application_PresentationOpen(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation)
		{
			Application_NewOrOpenPresentation(com_presentation);
		}

		/// <summary>
		/// Wraps the presentation, then the window within that presentation's Windows. Each RCW not
		/// taken by a wrapper is released in finally, even when OnWindowActivated throws.
		/// </summary>
		private void Application_WindowActivate(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation,
			Microsoft.Office.Interop.PowerPoint.DocumentWindow com_window)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			bool presententationWasWrapped = false;
			bool windowWasWrapped = false;

			try
			{
				Presentation presentation = _application.Presentations.GetWrapped(com_presentation,
					out presententationWasWrapped);
				DocumentWindow documentWindow = presentation.Windows.GetWrapped(com_window, out windowWasWrapped);

				_application.OnWindowActivated(documentWindow);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!presententationWasWrapped)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}

				if (!windowWasWrapped)
				{
					_comRelease.IfComObjectThenRelease(com_window);
				}
			}
		}

		private void Application_WindowDeactivate(Microsoft.Office.Interop.PowerPoint.Presentation com_presentation,
			Microsoft.Office.Interop.PowerPoint.DocumentWindow com_window)
		{
			_dispatcherGuard.CheckDispatcher();

			// PowerPoint seems to fire this event when the document closes.
			SetSynchronizationContext();

			bool presentation_consumed = false;
			bool window_consumed = false;

			try
			{
				// The window handle is read first as a liveness check, before anything is wrapped.
				int hwnd;

				try
				{
					hwnd = com_window.HWND;
				}
				catch (COMException comException) when (comException.ErrorCode == unchecked((int)0x80131500) ||
														comException.ErrorCode == unchecked((int)0x80048240))
				{
					// For these two error codes the event is ignored. finally still releases both
					// RCWs, because neither consumed flag has been set yet.
					return;
				}

				// Prevent InvalidComObjectException:  "COM object that has been separated from its underlying runtime callable."
				// Likewise, decline to process duplicate windows
				if (hwnd == 0)
				{
					// A zero handle also ends processing before anything is wrapped, so no
					// deactivation is reported for that window.
					return;
				}

				Presentation presentation = _application.Presentations.GetWrapped(com_presentation,
					out presentation_consumed);
				DocumentWindow documentWindow = presentation.Windows.GetWrapped(com_window, out window_consumed);

				_application.OnWindowDeactivated(documentWindow);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!presentation_consumed)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}

				if (!window_consumed)
				{
					_comRelease.IfComObjectThenRelease(com_window);
				}
			}
		}

		private void Application_WindowSelectionChange(Microsoft.Office.Interop.PowerPoint.Selection com_selection)
		{
			_dispatcherGuard.CheckDispatcher();

			SetSynchronizationContext();

			Selection selection = null;
			DocumentWindow documentWindow = null;

			object com_parent = null;

			bool was_window_wrapped = false;

			try
			{
				com_parent = com_selection.Parent;
				Microsoft.Office.Interop.PowerPoint.DocumentWindow com_window =
					(Microsoft.Office.Interop.PowerPoint.DocumentWindow)com_parent;
				// Unlike the other handlers, this resolves the window through
				// Application.GetWrapped, which finds the presentation from the window itself.
				documentWindow = _application.GetWrapped(com_window, out was_window_wrapped);
				Presentation presentation = documentWindow.Presentation;

				// The Selection wrapper takes com_selection. If selection is still null after the
				// try, construction did not complete and the raw RCW is released in finally.
				selection = new Selection(com_selection, documentWindow, presentation, _comRelease, _dispatcherGuard);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
			finally
			{
				if (!was_window_wrapped)
				{
					_comRelease.IfComObjectThenRelease(com_parent);
				}

				if (selection == null)
				{
					_comRelease.IfComObjectThenRelease(com_selection);
				}
			}

			// Either object may be null if wrapping failed; that exception was already reported,
			// so no event is raised.
			if (documentWindow == null)
			{
				return;
			}

			if (selection == null)
			{
				return;
			}

			// The window's selection is updated before listeners hear about the change, so they
			// find the new selection on the window.
			documentWindow.SetSelection(selection);

			_application.OnWindowSelectionChange(documentWindow, selection);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void SetSynchronizationContext()
		{
			_threadContextGateway.SetThreadContext();
		}

		public void Dispose()
		{
			_dispatcherGuard.CheckDispatcher();

			if (_isDisposed)
			{
				return;
			}

			_isDisposed = true;

			ListenersRemove();
		}
	}
}
