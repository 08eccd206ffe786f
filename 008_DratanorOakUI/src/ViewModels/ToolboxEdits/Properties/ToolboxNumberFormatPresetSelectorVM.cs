/*
 * A number format preset picker that lists one preset derived from the page object's data,
 * followed by the repository's default presets. Picking a preset writes its format value into the
 * shared context. Set also wires two subscriptions. Context changes made on the target side while
 * in Changed state are pushed to the source through ChangeStateFromTarget. States arriving from
 * the source refresh every preset's preview value and are copied into the context marked with
 * Source origin. Because only Target-origin changes are forwarded, states written from the source
 * do not travel back to it.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public sealed class ToolboxNumberFormatPresetSelectorVM : ViewModelBase, IToolboxNumberFormatPresetSelectorVM
	{
		private readonly IResultInspector _resultInspector;
		private readonly IViewModelFactory _viewModelFactory;

		private ToolboxNumberFormatContext? _context;
		private string? _footerToolTip;
		private string? _headerToolTip;
		private AbstractIcons? _icon;
		private ImmutableArray<NumberFormatPresetVM> _options = ImmutableArray<NumberFormatPresetVM>.Empty;

		private IToolboxNumberFormatValueSource? _source;

		/// <summary>
		/// Assigning a new pair here disposes the previous pair, so calling Set again replaces the
		/// subscriptions instead of adding to them.
		/// </summary>
		private readonly SerialDisposable _subscription = new();

		public ToolboxNumberFormatPresetSelectorVM(IResultInspector resultInspector,
			IViewModelFactory viewModelFactory)
		{
			_resultInspector = resultInspector;
			_viewModelFactory = viewModelFactory;
		}

		public string? ContentToolTip
		{
			get => _footerToolTip;
			set => SetAndNotifyPropertyChanged(ref _footerToolTip, value);
		}

		public ToolboxNumberFormatContext? Context
		{
			get => _context;
			set => SetAndNotifyPropertyChanged(ref _context, value);
		}

		public string? HeaderToolTip
		{
			get => _headerToolTip;
			set => SetAndNotifyPropertyChanged(ref _headerToolTip, value);
		}

		public AbstractIcons? Icon
		{
			get => _icon;
			set => SetAndNotifyPropertyChanged(ref _icon, value);
		}

		public ImmutableArray<NumberFormatPresetVM> Options
		{
			get => _options;
			private set => SetAndNotifyPropertyChanged(ref _options, value);
		}

		public NumberFormatPresetVM? SelectedOption
		{
			get => null;
			set
			{
				// We don't have a dedicated selected item.
				if (Context is null) return;
				if (value?.Preset is null) return;

				// The choice is applied only by writing the preset's format value into the
				// context; nothing is stored here.
				Context.Value = value.Preset.NumberFormatValue;
			}
		}


		private void OnContextStateChanged(PropertyStateChangedEventArgs args)
		{
			// States set by OnStateChangedFromSource carry Source origin and stop here, which
			// breaks the loop between context and source.
			if (args.Origin != StateChangedOrigin.Target) return;

			// Only a change that leaves the context in Changed state is sent on to the source.
			if (Context?.State is not ToolboxControlState.Changed) return;

			if (_source is null) return;
			if (Context.Value is null) return;

			_source.ChangeStateFromTarget(Context.Value);
		}

		private void OnStateChangedFromSource(ToolboxNumberFormatValueSourceState state)
		{
			// The preview value is optional; when it is present, the presets refresh before the
			// context state is copied.
			if (state.PreviewValue is not null) UpdatePreviewValue(state.PreviewValue.Value);
			Context?.SetState(state.State, StateChangedOrigin.Source);
		}

		private void UpdatePreviewValue(double previewValue)
		{
			foreach (var preset in Options) preset.UpdatePreviewValue(previewValue);
			SelectedOption?.UpdatePreviewValue(previewValue);
		}

		public void Dispose()
		{
			// This releases both subscriptions that Set created.
			_subscription.Dispose();
		}

		public void Set(PageObjectKey pageObjectKey, IToolboxNumberFormatValueSource source,
			ToolboxNumberFormatContext context)
		{
			_source = source;
			Context = context;

			// The data-derived preset is resolved from the result inspector for this page object.
			var fromDataPreset = FromDataPresetResolver.GetFromDataNumberFormatPreset(pageObjectKey, _resultInspector);

			var fromDataPresetVM = _viewModelFactory.Create<NumberFormatPresetVM>(x => x.Set(fromDataPreset));
			var options = NumberFormatPresetRepository.DefaultPresets
				.Select(p => _viewModelFactory.Create<NumberFormatPresetVM>(x => x.Set(p)));

			var builder = ImmutableArray.CreateBuilder<NumberFormatPresetVM>();
			builder.Add(fromDataPresetVM);
			builder.AddRange(options);
			// The data preset takes index 0, and the default presets follow in repository order.
			Options = builder.ToImmutable();

			// Subscribing comes after _source and Context are assigned, because both handlers read
			// those fields.
			_subscription.Disposable = StableCompositeDisposable.Create(
				Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
					.Subscribe(OnContextStateChanged),
				_source.StateChangedFromSource
					.Subscribe(OnStateChangedFromSource));
		}
	}
}
