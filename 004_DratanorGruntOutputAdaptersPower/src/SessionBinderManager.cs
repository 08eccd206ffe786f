/*
 * Keeps a list of session binders and republishes their window binders as two observable streams,
 * one for additions and one for removals. Subscribe hooks each session's own added and removed
 * events through the event listener, so windows a session gains or loses later are forwarded as
 * well. Add and Remove also replay the windows a session already holds, so observers see them
 * arrive and leave. Lookups by document window or window handle ask each session in list order and
 * return the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
	public class SessionBinderManager : ISessionBinderManager, IWindowBinderManager, IDisposable
	{
		private readonly List<ISessionBinder> _sessionBinders = new List<ISessionBinder>();
		private readonly Subject<IWindowBinder> _windowBinderAdded = new Subject<IWindowBinder>();
		private readonly Subject<IWindowBinder> _windowBinderRemoved = new Subject<IWindowBinder>();
		private EventListener _listener;

		public int Count => _sessionBinders.Count;

		public IEnumerable<ISessionBinder> Sessions => _sessionBinders;

		public IObservable<IWindowBinder> WindowBinderAdded => _windowBinderAdded;

		public IObservable<IWindowBinder> WindowBinderRemoved => _windowBinderRemoved;

		/// <summary>
		/// Flattens every session's window binders on each enumeration instead of caching them, so
		/// it reflects the sessions' current state.
		/// </summary>
		public IEnumerable<IWindowBinder> WindowBinders => _sessionBinders.SelectMany(x => x.WindowBinders);

		public ISessionBinder this[int index] => _sessionBinders[index];

		private void OnWindowBinderAdded(IWindowBinder windowBinder)
		{
			_windowBinderAdded.OnNext(windowBinder);
		}

		private void OnWindowBinderRemoved(IWindowBinder windowBinder)
		{
			_windowBinderRemoved.OnNext(windowBinder);
		}

		private void SessionBinderOnWindowBinderAdded(ISessionBinder sender, DataEventArgs<IWindowBinder> args)
		{
			OnWindowBinderAdded(args.Value);
		}

		private void SessionBinderOnWindowBinderRemoved(ISessionBinder sender, DataEventArgs<IWindowBinder> args)
		{
			OnWindowBinderRemoved(args.Value);
		}

		private void Subscribe(ISessionBinder sessionBinder)
		{
			_listener.SubscribeStrong<ISessionBinder, DataEventArgs<IWindowBinder>>(sessionBinder.WindowBinderAdded, SessionBinderOnWindowBinderAdded);
			_listener.SubscribeStrong<ISessionBinder, DataEventArgs<IWindowBinder>>(sessionBinder.WindowBinderRemoved, SessionBinderOnWindowBinderRemoved);
		}

		private void Unsubscribe(ISessionBinder sessionBinder)
		{
			_listener.Unsubscribe<ISessionBinder, DataEventArgs<IWindowBinder>>(sessionBinder.WindowBinderAdded, SessionBinderOnWindowBinderAdded);
			_listener.Unsubscribe<ISessionBinder, DataEventArgs<IWindowBinder>>(sessionBinder.WindowBinderRemoved, SessionBinderOnWindowBinderRemoved);
		}

		public void Add(ISessionBinder sessionBinder)
		{
			if (sessionBinder == null)
			{
				throw new ArgumentNullException("sessionBinder");
			}
			// The session is stored and subscribed before its existing windows are announced.
			// Observers therefore see those windows as added, and any window the session gains
			// afterwards arrives through the subscribed event.
			_sessionBinders.Add(sessionBinder);
			Subscribe(sessionBinder);
			foreach (IWindowBinder windowBinder in sessionBinder.WindowBinders)
			{
				OnWindowBinderAdded(windowBinder);
			}
		}

		public void Dispose()
		{
			// Each session is unhooked and its windows are reported as removed before the session
			// itself is disposed.
			foreach (ISessionBinder sessionBinder in _sessionBinders)
			{
				Unsubscribe(sessionBinder);
				foreach (IWindowBinder windowBinder in sessionBinder.WindowBinders)
				{
					OnWindowBinderRemoved(windowBinder);
				}
				sessionBinder.Dispose();
			}
		}

		public IWindowBinder FindWindowBinder(IDocumentWindow documentWindow)
		{
			// Returns the first non-null match across the sessions in insertion order, or null
			// when no session knows the window.
			return _sessionBinders.Select(x => x.FindWindow(documentWindow)).ExceptNulls().FirstOrDefault();
		}

		public IWindowBinder FindWindowBinder(IntPtr hwnd)
		{
			return _sessionBinders.Select(x => x.FindWindow(hwnd)).ExceptNulls().FirstOrDefault();
		}

		public void Remove(ISessionBinder sessionBinder)
		{
			// List.Remove ignores a binder that is not in the list, but the unsubscribe and the
			// removal notifications still run for it.
			_sessionBinders.Remove(sessionBinder);
			Unsubscribe(sessionBinder);
			foreach (IWindowBinder windowBinder in sessionBinder.WindowBinders)
			{
				OnWindowBinderRemoved(windowBinder);
			}
		}
	}
}
