/*
 * Backs a dialog that saves one page object from the current project as a named template into a
 * writable template crate. The caller must pass the page object's key through Set, and until then
 * CanSave is false. The save command trims the name and builds resource data from the project in
 * the pipeline's last result. It hands that data to the template saver along with the selected
 * crate, and on success raises RequestClose so the dialog can close. Name validity drives
 * HasError, ErrorMessage and CanSave, and failures surface as UserViewableException.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.Services;
using Dratanor.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.ViewModels;

public sealed class SavePageObjectToFileVM : ViewModelBase, IViewableWithMetaData, IInjectableViewModel, ICloseRequester
{
    private readonly IPageObjectResourceDataFactory _pageObjectResourceDataFactory;
    private readonly IProjectPipeline _projectPipeline;
    private readonly ITemplateRepository _repository;
    private readonly ITemplateSaver _templateSaver;

    private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
    private string _name;
    private PageObjectKey? _pageObjectKey;
    private EventSource<ICloseRequester, EventArgs> _requestClose;
    private ItemOption _selectedOption;

    public SavePageObjectToFileVM(IPageObjectResourceDataFactory pageObjectResourceDataFactory,
                              IProjectPipeline projectPipeline,
                              ITemplateRepository repository,
                              ITemplateSaver templateSaver)
    {
        _pageObjectResourceDataFactory = pageObjectResourceDataFactory;
        _projectPipeline = projectPipeline;
        _templateSaver = templateSaver;
        MetaData = new ManualMetaData("Save template", AbstractIcons.SettingsIconButton);

        // The command's enabled state follows CanSave.
        SaveCommand = new RelayCommand(OnSaveCommand, () => CanSave);

        Name = "My new template";
        Options = GenerateOptions(repository);
        // This assigns the field directly, so no change notification fires during construction.
        // The value is null when no crate qualifies.
        _selectedOption = Options.FirstOrDefault();

        // Pairs each computed property with the property it derives from: HasError from Name, then
        // ErrorMessage and CanSave from HasError.
        AddBinding(nameof(Name), nameof(HasError));
        AddBinding(nameof(HasError), nameof(ErrorMessage));
        AddBinding(nameof(HasError), nameof(CanSave));
    }

    /// <summary>
    /// True only when the name is not blank and Set has supplied a key.
    /// </summary>
    public bool CanSave => !HasError && _pageObjectKey != null;
    public string ErrorMessage
    {
        get
        {
            if (!IsNameValid())
                return "Specify a template name";
            else
                return string.Empty;
        }
    }
    public bool HasError => !IsNameValid();
    public IUIMetaData MetaData { get; }

    public string Name
    {
        get => _name;
        set => SetAndNotifyPropertyChanged(ref _name, value);
    }

    public List<ItemOption> Options { get; }
    public ICommand SaveCommand { get; }

    public ItemOption SelectedOption
    {
        get => _selectedOption;
        set => SetAndNotifyPropertyChanged(ref _selectedOption, value);
    }

    public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();
    public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

    private List<ItemOption> GenerateOptions(ITemplateRepository repository)
    {
        // Offers only crates whose permission includes every ReadWrite flag, in the repository's
        // order.
        return repository.Crates.Items
          .Where(x => x.Permission.HasFlag(TemplateSourcePermission.ReadWrite))
          .Select(x => new ItemOption(x)).ToList();
    }

    private void OnSaveCommand()
    {
        // Guards against direct execution that bypasses CanSave.
        if (_pageObjectKey == null)
            throw new InvalidOperationException("Need PageObjectKey");

        // The saved name is trimmed, so "  Report " is saved as "Report". A whitespace-only name
        // trims to empty and is rejected.
        var name = _name?.Trim();
        if (name == null || string.IsNullOrEmpty(name))
        {
            throw new UserViewableException(Guid.Parse("{2be456f8-08e3-431e-bf1d-456b49530f79}"), "Template name must be set and cannot be empty.", DialogTitle: "Failed to save template", CanConfigureSettings: false);
        }

        // Any exception from building the resource or saving is wrapped for display with settings
        // configurable. RequestClose is then not raised, so the dialog stays open.
        try
        {
            var resource = _pageObjectResourceDataFactory.Create(_projectPipeline.LastResult.Project, _pageObjectKey.Value);
            var crate = _selectedOption.Crate;
            _templateSaver.Save(name, resource, crate);
        }
        catch (Exception ex)
        {
            throw new UserViewableException(Guid.Parse("{C81C685C-37D5-497B-8797-3F6358C85897}"), "An unknown error occurred while saving template file(s). Please contact support", DialogTitle: "Failed to save template", CanConfigureSettings: true, ex);
        }

        _requestClose.Raise(this, EventArgs.Empty);
    }
    /// <summary>
    /// Whitespace-only names count as invalid, which matches the trimmed check in OnSaveCommand.
    /// </summary>
    public bool IsNameValid() => !string.IsNullOrWhiteSpace(Name);

    public void Set(PageObjectKey pageObjectKey)
    {
        _pageObjectKey = pageObjectKey;
        // CanSave reads _pageObjectKey, which has no notifying setter, so its change is announced
        // here.
        OnPropertyChanged(nameof(CanSave));
    }

    public sealed record ItemOption(ITemplateSourceCrate Crate)
    {
        /// <summary>
        /// Falls back to the source's name when the crate has no display name.
        /// </summary>
        public string Name => Crate.DisplayName ?? Crate.Source.Name;
        public string Path => Crate.Source.Location;
    }
}
