/*
 * An abstract toggle button view model for one fixed number format. Subclasses supply that format,
 * the tooltips and the icon in SetVMProperties, which Set calls after storing the source and
 * context. IsChecked is computed by comparing the context's current value with this button's
 * format. Setting IsChecked writes the format into the context. Subscriptions mirror the preset
 * selector: Target-origin Changed states go to the source, and source states are copied into the
 * context before IsChecked is announced again.
 */
using System;
using System.Reactive.Disposables;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
	public abstract class ToolboxNumberFormatToggleButtonVM : ViewModelBase,
		IToolboxNumberFormatToggleButtonVM
	{
		private ToolboxNumberFormatContext? _context;
		private string? _footerToolTip;
		private string? _headerToolTip;
		private AbstractIcons? _icon;

		private IToolboxNumberFormatValueSource? _source;

		private readonly SerialDisposable _subscription = new();
		/// <summary>
		/// This stays null until SetVMProperties runs; while it is null, IsChecked reads false and
		/// setting it does nothing.
		/// </summary>
		protected INumberFormatValue? NumberFormatValue { get; set; }

		protected abstract void SetVMProperties();

		public string? ContentToolTip
		{
			get => _footerToolTip;
			protected set => SetAndNotifyPropertyChanged(ref _footerToolTip, value);
		}

		public ToolboxNumberFormatContext? Context
		{
			get => _context;
			set => SetAndNotifyPropertyChanged(ref _context, value);
		}

		public string? HeaderToolTip
		{
			get => _headerToolTip;
			protected set => SetAndNotifyPropertyChanged(ref _headerToolTip, value);
		}

		public AbstractIcons? Icon
		{
			get => _icon;
			protected set => SetAndNotifyPropertyChanged(ref _icon, value);
		}

		public bool IsChecked
		{
			get
			{
				if (NumberFormatValue is null) return false;
				if (Context?.Value is null) return false;
				// The button reads as checked only when the context holds a value equal to this
				// button's format.
				return Context.Value.Equals(NumberFormatValue);
			}
			set
			{
				if (_source is null) return;
				// Setting the check does nothing until Set has run,
				// and a value of false still applies this format.
				if (Context is null) return;
				if (NumberFormatValue is null) return;

				Context.Value = NumberFormatValue;
			}
		}

		private void OnContextStateChanged(PropertyStateChangedEventArgs args)
		{
			if (args.Origin != StateChangedOrigin.Target) return;

			if (Context?.State is not ToolboxControlState.Changed) return;

			if (_source is null) return;
			if (Context.Value is null) return;

			_source.ChangeStateFromTarget(Context.Value);
		}

		private void OnStateChangedFromSource(ToolboxNumberFormatValueSourceState state)
		{
			Context?.SetState(state.State, StateChangedOrigin.Source);
			// IsChecked has no backing field, so its change must be raised by hand after the
			// context state moves.
			OnPropertyChanged(nameof(IsChecked));
		}

		public void Dispose()
		{
			_subscription.Dispose();
		}

		public void Set(IToolboxNumberFormatValueSource source, ToolboxNumberFormatContext context)
		{
			_source = source;
			Context = context;

			// The format is assigned before the subscriptions exist, so every state that arrives
			// through them is compared against it.
			SetVMProperties();

			_subscription.Disposable = StableCompositeDisposable.Create(
				Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
					.Subscribe(OnContextStateChanged),
				_source.StateChangedFromSource
					.Subscribe(OnStateChangedFromSource));
		}
	}
}
