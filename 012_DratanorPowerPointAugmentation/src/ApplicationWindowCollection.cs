/*
 * Tracks the top-level application windows that host PowerPoint document windows, each keyed by
 * the parent of a document window's workspace handle. Initialize fills the list once from the
 * existing presentations, linking each document window and application window to each other before
 * adding it. Add subscribes to the window's Closed event and raises Inserted. When a window
 * closes, WindowOnClosed unsubscribes and disposes it, queues a resync of its presentation's
 * window list, and raises Removed. Lookups are linear scans over the same list that enumeration
 * walks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.Office.Augmentation.Services;

namespace Dratanor.PowerPoint.Augmentation
{
	public class ApplicationWindowCollection : IApplicationWindowCollection
	{
		private readonly List<ApplicationWindow> _applicationWindows = new List<ApplicationWindow>();
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly InterlockedBoolean _initialized = new InterlockedBoolean(false);
		private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
		private readonly IWin32Api _win32Api;
		private EventSource<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> _inserted;
		private EventListener _listener;
		private EventSource<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> _removed;

		internal ApplicationWindowCollection(
			IDispatcherGuard dispatcherGuard,
			IWin32Api win32Api)
		{
			_dispatcherGuard = dispatcherGuard;
			_win32Api = win32Api;
		}

		public int Count => _applicationWindows.Count;

		public IEvent<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> Inserted => _inserted.Get();

		public IEvent<IApplicationWindowCollection, DataEventArgs<IApplicationWindow>> Removed => _removed.Get();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Captures the presentation before disposing the window, then defers Windows.Synchronize
		/// through the dispatcher and swallows any exception it throws. Removed is raised last, so
		/// handlers receive a window that is already disposed and no longer in the list.
		/// </summary>
		private void WindowOnClosed(
			IApplicationWindow sender,
			EventArgs args)
		{
			var window = (ApplicationWindow) sender;
			_applicationWindows.Remove(window);

			_listener.Unsubscribe(window.Closed, WindowOnClosed);

			var presentation = window.DocumentWindow?.Presentation;
			window.Dispose();

			if (presentation != null)
			{
				_dispatcherGuard.BeginInvoke(
					() =>
					{
						try
						{
							presentation.Windows.Synchronize();
						}
						catch
						{
						}
					});
			}

			_removed.Raise(this, new DataEventArgs<IApplicationWindow>(window));
		}

		/// <summary>
		/// Subscribes before adding so that Closed is already handled by the time Inserted handlers
		/// see the window.
		/// </summary>
		internal void Add(ApplicationWindow applicationWindow)
		{
			if (applicationWindow == null)
			{
				throw new ArgumentNullException(nameof(applicationWindow));
			}

			_listener.SubscribeWeak(applicationWindow.Closed, WindowOnClosed);

			_applicationWindows.Add(applicationWindow);
			_inserted.Raise(this, new DataEventArgs<IApplicationWindow>(applicationWindow));
		}

		/// <summary>
		/// Only builds the wrapper around the parent window of the workspace handle; it neither
		/// links nor adds it, so callers still need SetDocumentWindow, SetApplicationWindow and
		/// Add.
		/// </summary>
		internal ApplicationWindow CreateApplicationWindow(DocumentWindow documentWindow)
		{
			if (documentWindow == null)
			{
				throw new ArgumentNullException(nameof(documentWindow));
			}

			if (documentWindow.WorkspaceHandle == IntPtr.Zero)
			{
				throw new InvalidOperationException("Cannot add a document window without a workspace handle");
			}

			return new ApplicationWindow(_win32Api.GetParentWindow(documentWindow.WorkspaceHandle), _dispatcherGuard,
				_win32Api);
		}

		/// <summary>
		/// A second call returns at once. Windows are disposed but stay in the list.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed.CompareExchangeTo(true))
			{
				return;
			}

			foreach (ApplicationWindow window in _applicationWindows)
			{
				window.Dispose();
			}
		}

		/// <summary>
		/// Returns null when the workspace handle is zero, instead of throwing as
		/// CreateApplicationWindow does.
		/// </summary>
		internal ApplicationWindow GetByDocumentWindow(
			DocumentWindow documentWindow)
		{
			if (documentWindow == null)
			{
				throw new ArgumentNullException(nameof(documentWindow));
			}

			if (documentWindow.WorkspaceHandle == IntPtr.Zero)
			{
				return null;
			}

			IntPtr handle = _win32Api.GetParentWindow(documentWindow.WorkspaceHandle);
			return GetByHandle(handle);
		}

		/// <summary>
		/// Linear scan that returns the first window whose handle matches, or null when none
		/// matches.
		/// </summary>
		internal ApplicationWindow GetByHandle(IntPtr handle)
		{
			foreach (ApplicationWindow window in _applicationWindows)
			{
				if (window.Handle == handle)
				{
					return window;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks the live list, so adding or removing a window during enumeration makes
		/// List&lt;T&gt; throw InvalidOperationException.
		/// </summary>
		public IEnumerator<IApplicationWindow> GetEnumerator()
		{
			foreach (var applicationWindow in _applicationWindows)
			{
				yield return applicationWindow;
			}
		}

		/// <summary>
		/// Returns the backing list itself, not a copy.
		/// </summary>
		internal IEnumerable<ApplicationWindow> GetInternalEnumerable()
		{
			return _applicationWindows;
		}

		/// <summary>
		/// The flag is set before the loop, so if CreateApplicationWindow throws partway through,
		/// for example on a zero workspace handle, a retry still fails. Each presentation is cast
		/// to Presentation, so every item must be that concrete type.
		/// </summary>
		internal void Initialize(PresentationCollection presentations)
		{
			if (_initialized.CompareExchangeTo(true))
			{
				throw new InvalidOperationException("Cannot initialize an application window collection more than once");
			}

			foreach (IPresentation presentation in presentations)
			{
				foreach (DocumentWindow window in ((Presentation) presentation).Windows)
				{
					ApplicationWindow applicationWindow = CreateApplicationWindow(window);
					window.SetApplicationWindow(applicationWindow);
					applicationWindow.SetDocumentWindow(window);
					Add(applicationWindow);
				}
			}
		}

		/// <summary>
		/// Only clears the link to the document window; the application window stays in the list
		/// until its Closed event fires.
		/// </summary>
		internal void RemoveDocumentWindow(DocumentWindow documentWindow)
		{
			if (documentWindow == null)
			{
				throw new ArgumentNullException(nameof(documentWindow));
			}

			ApplicationWindow window = _applicationWindows.FirstOrDefault(x => x.DocumentWindow == documentWindow);
			if (window == null)
			{
				return;
			}

			window.SetDocumentWindow(null);
		}
	}
}
