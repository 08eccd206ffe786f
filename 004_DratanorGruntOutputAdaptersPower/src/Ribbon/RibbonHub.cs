/*
 * Routes ribbon queries to the button manager of a given window, or to a fallback manager when no
 * window handle is supplied. The invalidation streams follow the set of window binders as they
 * come and go, and only pass on the current binders' events. Lookups for a handle with no binder
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
	public sealed class RibbonHub : IRibbonHub
	{
		private readonly IFallbackRibbonButtonManager _fallbackRibbonButtonManager;

		private readonly IWindowBinderManager _windowBinderCollection;

		public RibbonHub(IWindowBinderManager windowBinderCollection, IFallbackRibbonButtonManager fallbackRibbonButtonManager)
		{
			_windowBinderCollection = windowBinderCollection;
			_fallbackRibbonButtonManager = fallbackRibbonButtonManager;
		}

		/// <summary>
		/// Emits the current binders first, then a new list after each add or remove. Example:
		/// starting with {A}, adding B gives {A, B}, then removing A gives {B}. Added and removed
		/// binders are tagged true and false so one Scan can fold both into an immutable list.
		/// </summary>
		private IObservable<IEnumerable<IWindowBinder>> WindowBindersChangedObservable =>
			_windowBinderCollection.WindowBinderAdded
			                       .Select(x => (x, true))
			                       .Merge(_windowBinderCollection.WindowBinderRemoved.Select(x => (x, false)))
			                       .Scan(_windowBinderCollection.WindowBinders.ToImmutableList(), (list, x) => x.Item2 ? list.Add(x.Item1) : list.Remove(x.Item1))
			                       .StartWith<IEnumerable<IWindowBinder>>(_windowBinderCollection.WindowBinders);

		/// <summary>
		/// Switch drops the merged stream of the old binder list whenever a new list arrives.
		/// Events from a removed window's manager therefore stop reaching subscribers.
		/// </summary>
		public IObservable<RepurposedCommandID> RepurposedCommandInvalidated =>
			WindowBindersChangedObservable
				.Select(binders => Observable.Merge(binders.Select(binder => binder.RibbonButtonManager.RepurposedCommandInvalidated)))
				.Switch();

		public IObservable<string> RibbonButtonInvalidated =>
			WindowBindersChangedObservable
				.Select(binders => Observable.Merge(binders.Select(binder => binder.RibbonButtonManager.RibbonButtonInvalidated)))
				.Switch();

		public IObservable<string> RibbonToggleButtonInvalidated =>
			WindowBindersChangedObservable
				.Select(binders => Observable.Merge(binders.Select(binder => binder.RibbonButtonManager.RibbonToggleButtonInvalidated)))
				.Switch();

		/// <summary>
		/// With a null handle the fallback manager answers. Otherwise the window's binder is looked
		/// up, and the null-conditional gives null when no binder exists for that handle.
		/// </summary>
		public IOfficeAction GetRepurposedCommandAction(IntPtr? hwnd, RepurposedCommandID repurposedCommandId) =>
			hwnd is null
				? _fallbackRibbonButtonManager.GetRepurposedCommandAction(repurposedCommandId)
				: _windowBinderCollection.FindWindowBinder(hwnd.Value)?.RibbonButtonManager.GetRepurposedCommandAction(repurposedCommandId);

		public IRibbonButton GetRibbonButton(IntPtr? hwnd, string buttonId) =>
			hwnd is null
				? _fallbackRibbonButtonManager.GetRibbonButton(buttonId)
				: _windowBinderCollection.FindWindowBinder(hwnd.Value)?.RibbonButtonManager.GetRibbonButton(buttonId);

		public IRibbonToggleButton GetRibbonToggleButton(IntPtr? hwnd, string buttonId) =>
			hwnd is null
				? _fallbackRibbonButtonManager.GetRibbonToggleButton(buttonId)
				: _windowBinderCollection.FindWindowBinder(hwnd.Value)?.RibbonButtonManager.GetRibbonToggleButton(buttonId);
	}
}
