using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
	/// <summary>
	/// Base class for WarningPropertyDecoratorVM. This class is really just a place holder in order to enable general non generic IViewModels<br />
	/// when binding to an adorner or similar. All the inheriting classes are IViewmodels, which are used when binding to the wrapped control.<br />
	/// In most cases controls that edit values will implement IPropertyEditVM, and it should be used when binding instead.
	/// </summary>
	public abstract class WarningPropertyDecoratorVM : ViewModelBase
	{
		/// <summary>
		/// This nongeneric base exists so views can bind to any decorator without knowing TValue.
		/// </summary>
		protected WarningPropertyDecoratorVM()
		{
			
		}
	}

	/// <summary>
	/// Wraps a IPropertyEditVM and can warn based on min-max of the value and the defined axis. <br />
	/// Also adds a property changed methods when warning is detected.
	/// </summary>
	public sealed class WarningPropertyDecoratorVM<TValue> : WarningPropertyDecoratorVM, IPropertyEditVM<TValue>
	{
		private readonly IPropertyEditVM<TValue> _propertyEditVM;
		private string _description;
		private AbstractIcons _icon;

		/// <summary>
		/// Initializes a new instance of the <see cref="WarningPropertyDecoratorVM"/> class.
		/// </summary>
		/// <param name="propertyEditVM">The propertyEdit to decorate.</param>
		public WarningPropertyDecoratorVM(IPropertyEditVM<TValue> propertyEditVM)
		{
			_propertyEditVM = propertyEditVM ?? throw new ArgumentNullException(nameof(propertyEditVM));
			// This takes over the inner editor's SetValueCommand and forwards it to this
			// decorator's own command. Any command set on the inner editor before this point is
			// overwritten.
			_propertyEditVM.SetValueCommand = new RelayCommand<TValue>(x=>
			{
				SetValueCommand?.Execute(x);
			});

			// HasWarning is derived from the description, so a change notification for Description
			// also refreshes HasWarning.
			AddBinding(nameof(Description), nameof(HasWarning));
		}

		/// <summary>
		/// Gets the decorated IViewModel
		/// </summary>
		public IPropertyEditVM<TValue> Content => _propertyEditVM;
		/// <summary>
		/// Gets the warning message or null if IHasWarning == false.
		/// </summary>
		public string Description
		{
			get => _description;
			set => SetAndNotifyPropertyChanged(ref _description, value);
		}

		/// <summary>
		/// Gets a bool indicating if the decorated view has min-max warnings.
		/// </summary>
		public bool HasWarning => !string.IsNullOrEmpty(_description);
		/// <summary>
		/// Gets the execution/wrapping icon.
		/// </summary>
		public AbstractIcons Icon
		{
			get => _icon;
			set => SetAndNotifyPropertyChanged(ref _icon, value);
		}

		/// <summary>
		/// Only modifier and plot-definition notifications carry text. Other kinds give an empty
		/// string, which still adds a blank line when joined.
		/// </summary>
		private static string GetDescription(IPageObjectNotification notification)
		{
			if (notification is IPageObjectModifierNotification modifier)
			{
				return modifier.Description;
			}

			if (notification is IPageObjectPlotDefinitionNotification plotDefinition)
			{
				return plotDefinition.Description;
			}

			return string.Empty;
		}

		/// <inheritdoc cref="IPropertyEditVM.SetValueCommand"/>
		public System.Windows.Input.ICommand SetValueCommand { get; set; } = null;

		/// <summary>
		/// An empty or all-blank result sets Description to null, so HasWarning becomes false.
		/// </summary>
		internal void SetWarnings(ImmutableArray<IPageObjectNotification> minMaxWarnings)
		{
			// Set Description
			var descriptions = string.Join("\n", minMaxWarnings.Select(GetDescription));
			Description = string.IsNullOrWhiteSpace(descriptions) ? null : descriptions;

			// Set icon
			if (minMaxWarnings.Any(x => x.Severity == NotificationSeverity.Error))
			{
				Icon = AbstractIcons.Warning;
			}
			else
			{
				Icon = AbstractIcons.Info;
			}
		}

		/// <inheritdoc cref="IPropertyEditVM{TValue, TReturn}.UpdateValue"/>
		public void UpdateValue(TValue value)
		{
			_propertyEditVM.UpdateValue(value);
		}
	}
}
