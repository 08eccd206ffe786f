using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.Interfaces;

namespace Dratanor.Oak.UI.ViewModels;

/// <summary>
/// The save-as-template dialog (SaveAsTemplateView): a template name and one of the template
/// repository's local folder collections that can be written to (the only ones the slides' and
/// the page objects' template saving write to); saving hands both to the template saving it was
/// opened with and closes the dialog. Written after the older SavePageObjectToFileVM, over
/// ITemplateSaving.
/// </summary>
public sealed class SaveAsTemplateVM : ViewModelBase, IViewableWithMetaData, ICloseRequester
{
    private readonly ITemplateSaving _templateSaving;
    private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
    private string _name = "My new template";
    private EventSource<ICloseRequester, EventArgs> _requestClose;
    private ItemOption? _selectedOption;

    public SaveAsTemplateVM(ITemplateSaving templateSaving, ITemplateRepository repository)
    {
        _templateSaving = templateSaving ?? throw new ArgumentNullException(nameof(templateSaving));
        Options = repository.CurrentOwners
            .SelectMany(x => x.Crates)
            .Where(x => x.Source is LocalFolderTemplateSource && x.Permission.HasFlag(TemplateSourcePermission.Write))
            .Select(x => new ItemOption(x))
            .ToImmutableArray();
        _selectedOption = Options.FirstOrDefault();
        SaveCommand = new RelayCommand(OnSaveCommand, () => CanSave);

        AddBinding(nameof(Name), nameof(ErrorMessage));
        AddBinding(nameof(Name), nameof(CanSave));
        AddBinding(nameof(SelectedOption), nameof(CanSave));
    }

    public bool CanSave => ErrorMessage.Length == 0 && SelectedOption != null;

    public string ErrorMessage => string.IsNullOrWhiteSpace(Name) ? "Specify a template name" : string.Empty;

    public IUIMetaData MetaData { get; } = new ManualMetaData("Save template", AbstractIcons.SettingsIconButton);

    public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

    public string Name
    {
        get => _name;
        set => SetAndNotifyPropertyChanged(ref _name, value);
    }

    public ImmutableArray<ItemOption> Options { get; }

    public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

    public ICommand SaveCommand { get; }

    public ItemOption? SelectedOption
    {
        get => _selectedOption;
        set => SetAndNotifyPropertyChanged(ref _selectedOption, value);
    }

    private void OnSaveCommand()
    {
        if (!CanSave)
            return;

        _templateSaving.Save(Name.Trim(), SelectedOption!.Crate);
        _requestClose.Raise(this, EventArgs.Empty);
    }

    /// <summary>
    /// A collection is shown by its display name, or its source's name where it has none.
    /// </summary>
    public sealed record ItemOption(ITemplateSourceCrate Crate)
    {
        public string Name => Crate.DisplayName ?? Crate.Source.Name;
    }
}
