/*
 * Presents the available templates for picking, showing details of the chosen one, and inserts it
 * into the document. The constructor wraps every template from the repository in a
 * PageObjectTemplateVM whose selection command calls back into this class. Selecting or cancelling
 * swaps the selected template and re-announces the four detail properties derived from it. Insert
 * turns the selected template's data into an insert command, runs it through the command
 * container, and then asks to be closed. Close only asks to be closed.
 */
namespace Dratanor.Oak.UI.ViewModels
{
	using Dratanor.Events;
	using Dratanor.Library.Commands;
	using Dratanor.Library.MVVM;
	using Dratanor.Oak.Core.Behavior;
	using Dratanor.Oak.Core.Content;
	using Dratanor.Oak.UI.Interfaces;
	using System;
	using System.Collections.Immutable;
	using System.Windows.Input;

	public sealed class InsertTemplateVM :
		ViewModelBase,
		ICloseRequester,
		IViewable
	{
		private readonly IStatefulCommandHandlerContainer _commands;

		/// <summary>
		/// Raised by both the close and insert paths; listeners reach it through RequestClose.
		/// </summary>
		private EventSource<ICloseRequester, EventArgs> _requestClose;

		/// <summary>
		/// Null while nothing is selected; every SelectedTemplate* property and
		/// ShowSelectedTemplate read it.
		/// </summary>
		private PageObjectTemplateVM _selectedTemplate;

		public InsertTemplateVM(IStatefulCommandHandlerContainer commands, TemplateRepository templateRepository)
		{
			ImmutableArray<PageObjectTemplateVM>.Builder builder = ImmutableArray.CreateBuilder<PageObjectTemplateVM>();

			foreach (var templateMetaData in templateRepository.Templates)
			{
				// Each item's selection command points back here, so clicking any item in the list
				// changes this view model's selection.
				var pageObjectTemplateVM = new PageObjectTemplateVM(templateMetaData)
				{
					ItemSelectedCommand = new RelayCommand<PageObjectTemplateVM>(this.OnItemSelectedCommand)
				};

				builder.Add(pageObjectTemplateVM);
			}

			this.Templates = builder.ToImmutableArray();

			this.CancelInsertTemplateCommand = new RelayCommand(this.OnCancelInsertTemplateCommand);
			this.InsertTemplateCommand = new RelayCommand(this.OnInsertTemplateCommand);
			this.CloseCommand = new RelayCommand(this.OnCloseCommand);
			this._commands = commands ?? throw new ArgumentNullException("commands");
		}

		public ICommand CancelInsertTemplateCommand { get; }

		public ICommand CloseCommand { get; }

		public ICommand InsertTemplateCommand { get; }

		/// <summary>
		/// The null-conditional yields null for name, source and thumbnail while nothing is
		/// selected.
		/// </summary>
		public string SelectedTemplateName => this._selectedTemplate?.Name;

		public string SelectedTemplateSource => this._selectedTemplate?.Source;

		public System.Windows.Media.Imaging.BitmapSource SelectedTemplateThumbnail => this._selectedTemplate?.Thumbnail;

		public bool ShowSelectedTemplate => this._selectedTemplate != null;

		public ImmutableArray<PageObjectTemplateVM> Templates { get; }

		public IEvent<ICloseRequester, EventArgs> RequestClose => this._requestClose.Get();

		private void OnCancelInsertTemplateCommand()
		{
			// Cancel only clears the selection and leaves the dialog open, unlike insert and
			// close.
			this._selectedTemplate = null;

			// The derived properties have no setters of their own, so each must be announced here
			// for bindings to refresh.
			this.OnPropertyChanged(nameof(this.ShowSelectedTemplate));
			this.OnPropertyChanged(nameof(this.SelectedTemplateThumbnail));
			this.OnPropertyChanged(nameof(this.SelectedTemplateName));
			this.OnPropertyChanged(nameof(this.SelectedTemplateSource));
		}

		private void OnCloseCommand()
		{
			this._requestClose.Raise(this, EventArgs.Empty);
		}

		private void OnInsertTemplateCommand()
		{
			// Assumes a template has been selected.
			var data = this._selectedTemplate.GetData();

			// The inserted object keeps its embed state, and its data link is broken.
			var command = new Dratanor.Oak.Core.Commands.InsertPageObjectFromResourceDataCommand(data, Dratanor.Oak.Core.DataConnections.DataServiceEmbedState.Keep, Dratanor.Oak.Core.DataConnections.DataServiceLinkOptions.BreakLink);
			// Bake turns the command into an executable one through the container, which then runs
			// it immediately.
			this._commands.Bake(command).Execute();

			// Closing is requested only after the insert has run.
			this._requestClose.Raise(this, EventArgs.Empty);
		}

		private void OnItemSelectedCommand(PageObjectTemplateVM obj)
		{
			this._selectedTemplate = obj;

			this.OnPropertyChanged(nameof(this.ShowSelectedTemplate));
			this.OnPropertyChanged(nameof(this.SelectedTemplateThumbnail));
			this.OnPropertyChanged(nameof(this.SelectedTemplateName));
			this.OnPropertyChanged(nameof(this.SelectedTemplateSource));
		}
	}
}
