/*
 * Tracks whether the window's active page has a layout with at least one slot, and exposes that as
 * a command's executable state. The active page key and the project pipeline's results are merged,
 * each pair is mapped to a boolean, and that boolean is cached in _canExecute. CanExecuteChanged
 * is raised only when the cached value flips. Dispose ends the subscription.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
	public sealed class HasLayoutSlotsEvaluator : ICommandEvaluator, IDisposable
	{
		private readonly IProjectPipeline			_projectPipeline;
		private readonly IDisposable				_subscription;
		private readonly IWindow					_window;
		private EventSource<ICommandEvaluator, EventArgs> 	_canExecuteChanged;
		private bool											_canExecute;

		public HasLayoutSlotsEvaluator(IWindow window, IProjectPipeline projectPipeline)
		{
			_window = window ?? throw new ArgumentNullException(nameof(window));
			_projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));

			// Seeding with the current key and, below, with LastResult lets CombineLatest emit at
			// once instead of waiting for a page change and a new pipeline result.
			var pageKey = EventObservable
				.From(window.ActivePageChanged)
				.Select(x => x.Value)
				.StartWith(window.ActivePageKey);

			var projectResult = Observable.StartWith(_projectPipeline, _projectPipeline.LastResult);

			var pageResult = Observable
				.CombineLatest(pageKey, projectResult, (key, result) => result.FindPageResult(key));

			_subscription = pageResult
				.Select(x => x.HasValue && x.Value.Page.Layout.Slots.Length > 0)
				.Subscribe(SetCanExecute);
		}

		#region Public IEvent Properties

		public IEvent<ICommandEvaluator, EventArgs>		CanExecuteChanged				=> _canExecuteChanged.Get();

		#endregion

		#region On... Methods

		private void OnCanExecuteChanged()
			=> _canExecuteChanged.Raise(this, EventArgs.Empty);

		#endregion

		#region Private Methods

		private void SetCanExecute(bool canExecute)
		{
			// Equal values are dropped, so an initial false raises nothing because _canExecute
			// already defaults to false.
			if (_canExecute == canExecute)
				return;

			_canExecute = canExecute;

			OnCanExecuteChanged();
		}

		#endregion

		#region Public Methods

		public bool CanExecute()
			=> _canExecute;

		/// <summary>
		/// After disposal, _canExecute keeps its last value and is no longer updated.
		/// </summary>
		public void Dispose()
			=> _subscription.Dispose();

		#endregion
	}
}
