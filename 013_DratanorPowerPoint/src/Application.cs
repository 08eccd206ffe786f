/*
 * Wraps the PowerPoint application object as the root of the object model. It owns a lazily
 * created presentation collection, the command bars and an ApplicationEventHandler that listens to
 * COM events. The handler turns each COM callback into wrapped objects and calls the internal
 * On... methods here. Those methods raise the public events and pass listener exceptions to the
 * Office exception handler instead of letting them reach COM. The class also tracks the active
 * document window, seeded from PowerPoint at construction and updated by activate and deactivate
 * events. Shutdown disposes everything it owns and then releases the application RCW.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.EventArguments;
using IOLE=Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
	internal sealed class Application : IApplication, IDisposable
	{
		/// <summary>
		/// Guards Shutdown so its teardown runs once, whether it is reached through Dispose or
		/// called directly.
		/// </summary>
		private readonly InterlockedBoolean _isShutdown = new InterlockedBoolean(false);

		private readonly IOLE.Application _com_application;
		private readonly CommandBars _commandBars;
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly ApplicationEventHandler _eventHandler;
		private readonly IOfficeExceptionHandler _exceptionHandler;
		private readonly LazyDisposableComObject<IOLE.Presentations, PresentationCollection> _presentationCollection;
		/// <summary>
		/// The last window reported active; null when none could be read at startup or after the
		/// active window is deactivated.
		/// </summary>
		private DocumentWindow _activeWindow;

		/// <summary>
		/// Backing sources for the public events; each one is raised only from its matching On...
		/// method below.
		/// </summary>
		private EventSource<IApplication, ColorSchemeChangedEventArgs> _colorSchemeChanged;
		private EventSource<IApplication, NewOrOpenPresentationEventArgs> _newOrOpenPresentation;
		private EventSource<IApplication, PresentationBeforeSaveEventArgs> _presentationBeforeSave;
		private EventSource<IApplication, PresentationCloseFinalEventArgs> _presentationCloseFinal;
		private EventSource<IApplication, PresentationNewSlideEventArgs> _presentationNewSlide;

		private EventSource<IApplication, DataEventArgs<IDocumentWindow>> _windowActivated;
		private EventSource<IApplication, DataEventArgs<IDocumentWindow>> _windowDeactivated;
		private EventSource<IApplication, WindowSelectionChangeEventArgs> _windowSelectionChanged;

		internal Application(IOLE.Application com_application, IOfficeExceptionHandler exceptionHandler,
			IComRelease comRelease, IDispatcherGuard dispatcherGuard, IThreadContextGateway threadContextGateway)
		{
			_com_application = com_application;
			_exceptionHandler = exceptionHandler;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;

			// Listeners are attached inside the handler's constructor, so COM events can start
			// reaching the On... methods from this point on.
			_eventHandler = new ApplicationEventHandler(this, _com_application, exceptionHandler, comRelease,
				dispatcherGuard, threadContextGateway);
			// The COM Presentations object is fetched and wrapped only on the first GetValue call.
			_presentationCollection = new LazyDisposableComObject<IOLE.Presentations, PresentationCollection>(() => _com_application.Presentations, WrapPresentations, _dispatcherGuard);
			_commandBars = new CommandBars(_com_application, comRelease, dispatcherGuard);

			// Must run after _presentationCollection is assigned, because resolving the window
			// goes through GetWrapped and the presentation collection.
			SetActiveWindowFromApplication();
		}

		/// <summary>
		///     Gets a value that indicates the currently active <see cref="IDocumentWindow" /> object.
		/// </summary>
		IDocumentWindow IApplication.ActiveWindow => _activeWindow;

		/// <summary>
		///     Gets an object that represents the complete set of presentations open in the application.
		/// </summary>
		IPresentationCollection IApplication.Presentations => _presentationCollection.GetValue();

		/// <summary>
		///     Gets a value that indicates the currently active <see cref="DocumentWindow" /> object.
		/// </summary>
		internal DocumentWindow ActiveWindow => _activeWindow;

		/// <summary>
		///     Gets a value that specifies the build number of the version of the application.
		/// </summary>
		public string Build
		{
			get
			{
				try
				{
					return _com_application.Build;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}

		/// <summary>
		///     Gets an <see cref="ICommandBars" /> object that represents the command bars in the application.
		/// </summary>
		public ICommandBars CommandBars => _commandBars;

		/// <summary>
		///     Gets an object that represents the complete set of presentations open in the application.
		/// </summary>
		internal PresentationCollection Presentations => _presentationCollection.GetValue();

		/// <summary>
		///     Gets a value that specifies the version of the application.
		/// </summary>
		public string Version
		{
			get
			{
				try
				{
					return _com_application.Version;
				}
				catch (Exception exception)
				{
					throw ExceptionWrapper.WrapException(exception);
				}
			}
		}

		/// <summary>
		///     Occurs when the color scheme of a slide is changed.
		/// </summary>
		public IEvent<IApplication, ColorSchemeChangedEventArgs> ColorSchemeChanged => _colorSchemeChanged.Get();

		/// <summary>
		///     Occurs when a new or an existing presentation is opened.
		/// </summary>
		public IEvent<IApplication, NewOrOpenPresentationEventArgs> NewOrOpenPresentation => _newOrOpenPresentation.Get();

		/// <summary>
		///     Occurs immediately before any open presentation is saved.
		/// </summary>
		public IEvent<IApplication, PresentationBeforeSaveEventArgs> PresentationBeforeSave => _presentationBeforeSave.Get();

		/// <summary>
		///     Occurs immediately before a presentation is closed.
		/// </summary>
		public IEvent<IApplication, PresentationCloseFinalEventArgs> PresentationCloseFinal => _presentationCloseFinal.Get();

		/// <summary>
		///     Occurs when a new slide is added to the specified presentation.
		/// </summary>
		public IEvent<IApplication, PresentationNewSlideEventArgs> PresentationNewSlide => _presentationNewSlide.Get();

		/// <summary>
		///     Occurs when a document window is activated.
		/// </summary>
		public IEvent<IApplication, DataEventArgs<IDocumentWindow>> WindowActivated => _windowActivated.Get();

		/// <summary>
		///     Occurs when a document window is deactivated.
		/// </summary>
		public IEvent<IApplication, DataEventArgs<IDocumentWindow>> WindowDeactivated => _windowDeactivated.Get();

		/// <summary>
		///     Occurs when the selection changes on any open document window.
		/// </summary>
		public IEvent<IApplication, WindowSelectionChangeEventArgs> WindowSelectionChanged => _windowSelectionChanged.Get();

		/// <summary>
		/// Disposing is the same as calling Shutdown, so disposing after a shutdown adds nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
			Shutdown();
		}

		/// <summary>
		/// Seeds _activeWindow from PowerPoint. If reading ActiveWindow throws, _activeWindow stays
		/// null. Otherwise the raw RCW is released unless the wrapping step reports that a wrapper
		/// captured it.
		/// </summary>
		private void SetActiveWindowFromApplication()
		{
			IOLE.DocumentWindow com_activeWindow;
			try
			{
				com_activeWindow = _com_application.ActiveWindow;
			}
			catch
			{
				return;
			}

			// Starts false so that an exception inside GetWrapped still releases the RCW in
			// finally.
			bool isCaptured = false;
			try
			{
				_activeWindow = GetWrapped(com_activeWindow, out isCaptured);
			}
			finally
			{
				if (!isCaptured)
				{
					_comRelease.IfComObjectThenRelease(com_activeWindow);
				}
			}
		}

		private PresentationCollection WrapPresentations(IOLE.Presentations com_presentations)
		{
			return new PresentationCollection(com_presentations, this, _comRelease, _dispatcherGuard);
		}

		/// <summary>
		/// Resolves a COM window to its wrapper by going through its presentation. The presentation
		/// is looked up in the presentation collection, then the window in that presentation's
		/// Windows. isCaptured reports whether the window RCW was taken over; otherwise the caller
		/// must release it. The presentation RCW is handled here and released when it was not
		/// captured.
		/// </summary>
		internal DocumentWindow GetWrapped(IOLE.DocumentWindow com_documentWindow, out bool isCaptured)
		{
			bool isCaptured_Presentations = false;

			IOLE.Presentation com_presentation = null;
			Presentation presentation;
			try
			{
				com_presentation = com_documentWindow.Presentation;
				presentation = _presentationCollection.GetValue().GetWrapped(com_presentation,
					out isCaptured_Presentations);
			}
			finally
			{
				if (!isCaptured_Presentations)
				{
					_comRelease.IfComObjectThenRelease(com_presentation);
				}
			}

			// Runs after the finally block, so the presentation RCW may already be released; only
			// the returned Presentation wrapper is used from here on.
			return presentation.Windows.GetWrapped(com_documentWindow, out isCaptured);
		}

		internal void OnColorSchemeChanged(ISlideRange slideRange)
		{
			try
			{
				_colorSchemeChanged.Raise(this, new ColorSchemeChangedEventArgs(slideRange));
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		internal void OnNewOrOpenPresentation(Presentation presentation)
		{
			try
			{
				_newOrOpenPresentation.Raise(this, new NewOrOpenPresentationEventArgs(presentation));
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		/// <summary>
		/// cancel is only ever set to true here, so a cancel already requested by PowerPoint or by
		/// another listener is never cleared. If a listener throws, the exception goes to the
		/// exception handler and cancel keeps its earlier value.
		/// </summary>
		internal void OnPresentationBeforeSave(Presentation presentation, ref bool cancel)
		{
			try
			{
				var e = new PresentationBeforeSaveEventArgs(presentation);
				_presentationBeforeSave.Raise(this, e);

				if (e.IsCancelled)
				{
					cancel = true;
				}
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		internal void OnPresentationCloseFinal(Presentation presentation)
		{
			try
			{
				_presentationCloseFinal.Raise(this, new PresentationCloseFinalEventArgs(presentation));
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		internal void OnPresentationNewSlide(Presentation presentation, ISlide slide)
		{
			try
			{
				_presentationNewSlide.Raise(this, new PresentationNewSlideEventArgs(presentation, slide));
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		/// <summary>
		/// Throws for null before touching any state. Activating the window that is already active
		/// returns early, so WindowActivated is not raised twice in a row for the same window.
		/// </summary>
		internal void OnWindowActivated(DocumentWindow documentWindow)
		{
			if (documentWindow == null)
			{
				throw new ArgumentNullException(nameof(documentWindow));
			}

			if (_activeWindow == documentWindow)
			{
				return;
			}

			_activeWindow = documentWindow;

			var eventArgs = new DataEventArgs<IDocumentWindow>(documentWindow);
			try
			{
				_windowActivated.Raise(this, eventArgs);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		/// <summary>
		/// Clears _activeWindow only when the deactivated window is the one recorded.
		/// WindowDeactivated is raised for any non-null window, whether it was active or not.
		/// </summary>
		internal void OnWindowDeactivated(DocumentWindow documentWindow)
		{
			if (documentWindow == null)
			{
				throw new ArgumentNullException(nameof(documentWindow));
			}

			if (_activeWindow == documentWindow)
			{
				_activeWindow = null;
			}

			var eventArgs = new DataEventArgs<IDocumentWindow>(documentWindow);
			try
			{
				_windowDeactivated.Raise(this, eventArgs);
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		internal void OnWindowSelectionChange(DocumentWindow documentWindow, Selection selection)
		{
			try
			{
				_windowSelectionChanged.Raise(this, new WindowSelectionChangeEventArgs(documentWindow, selection));
			}
			catch (Exception exception)
			{
				_exceptionHandler.HandleException(exception);
			}
		}

		internal void Shutdown()
		{
			_dispatcherGuard.CheckDispatcher();

			if (_isShutdown.CompareExchangeTo(true))
			{
				return;
			}

			// The event handler is disposed first, removing its COM listeners before the command
			// bars and presentations are disposed. The application RCW is released last, after
			// everything that was obtained from it.
			_eventHandler.Dispose();
			_commandBars.Dispose();
			_presentationCollection.Dispose();
			_comRelease.IfComObjectThenRelease(_com_application);
		}

		/// <summary>
		/// Quit only asks PowerPoint to close and does not call Shutdown. Wrappers and the
		/// application RCW stay alive until Shutdown or Dispose runs.
		/// </summary>
		public void Quit()
		{
			_dispatcherGuard.CheckDispatcher();

			try
			{
				_com_application.Quit();
			}
			catch (Exception ex)
			{
				throw ExceptionWrapper.WrapException(ex);
			}
		}

		/// <summary>
		/// Forwarded to PowerPoint so that later changes begin a new undo entry; COM failures come
		/// back wrapped by ExceptionWrapper.
		/// </summary>
		public void StartNewUndoEntry()
		{
			_dispatcherGuard.CheckDispatcher();

			try
			{
				_com_application.StartNewUndoEntry();
			}
			catch (Exception ex)
			{
				throw ExceptionWrapper.WrapException(ex);
			}
		}
	}
}
