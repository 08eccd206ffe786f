/*
 * Holds what a tracker status display shows: header, description, icon and an optional command
 * with its own icon and text. Each settable property raises change notification through
 * SetAndNotifyPropertyChanged only when assigned. HasCommand is computed from ViewState rather
 * than stored, so it depends on the constructor's link to ViewState.
 */
using System.Windows.Input;


using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.UI.WpfControls;


namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class DataServiceTrackerStatusVM : ViewModelBase
	{
		#region Private fields

		private AbstractIcons _commandIcon;
		private ICommand _command;
		private string _commandText;
		private string _description;
		private string _header;
		private AbstractIcons _icon;
		private DataViewState _viewState;

		#endregion Private fields

		#region Constructor

		internal DataServiceTrackerStatusVM()
		{
			// HasCommand has no setter of its own to raise a notification, so it is paired with
			// ViewState here.
			AddBinding(nameof(ViewState), nameof(HasCommand));
		}

		#endregion Constructor

		#region Public properties

		public AbstractIcons CommandIcon
		{
			get { return _commandIcon; }
			set { SetAndNotifyPropertyChanged(ref _commandIcon, value); }
		}

		public ICommand Command
		{
			get { return _command; }
			set { SetAndNotifyPropertyChanged(ref _command, value); }
		}

		public string CommandText
		{
			get { return _commandText; }
			set { SetAndNotifyPropertyChanged(ref _commandText, value); }
		}

		public string Description
		{
			get { return _description; }
			set { SetAndNotifyPropertyChanged(ref _description, value); }
		}

		public bool HasCommand
		{
			// False only when ViewState is None; whether Command is null has no effect on it.
			get { return ViewState != DataViewState.None; }
		}

		public string Header
		{
			get { return _header; }
			set { SetAndNotifyPropertyChanged(ref _header, value); }
		}

		public AbstractIcons Icon
		{
			get	{ return _icon; }
			set { SetAndNotifyPropertyChanged(ref _icon, value); }
		}

		public DataViewState ViewState
		{
			get { return _viewState; }
			set	{ SetAndNotifyPropertyChanged(ref _viewState, value); }
		}

		#endregion Public properties
	}
}
