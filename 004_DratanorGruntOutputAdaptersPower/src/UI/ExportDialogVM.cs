/*
 * Backs the export dialog. It starts from the command's mode, formats and bake setting, and builds
 * a default file name, folder and custom slide range from the presentation's path and the slides
 * the starting mode keeps. ErrorText validates the inputs, and IsButtonEnabled and the confirm
 * command's availability both follow from it. On confirm, the slides the chosen mode keeps are
 * recomputed and turned into slides to remove. An ExportCommand is then run through the command
 * container, and the dialog asks to close.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// The export dialog (its design data is ExportDialogDVM): what to export (ExportModeVM, with
    /// a slide range for Custom), the file name and, for a file, the folder, PowerPoint and/or
    /// PDF, and whether the Grunts are baked. Opened with the presentation's name and folder, the
    /// slides its mode keeps and the formats its command gives; the button (named as the command)
    /// runs ExportCommand through the window's command container and closes the dialog.
    /// </summary>
    public sealed class ExportDialogVM : ViewModelBase, IViewableWithMetaData, ICloseRequester
    {
        private readonly StartExportDialogCommand _command;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IDocumentWindow _documentWindow;
        private string _customSlides;
        private string _fileName;
        private string _folderName;
        private bool _isBakeGruntsChecked;
        private bool _isPdfEnabled;
        private bool _isPptEnabled;
        private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
        private EventSource<ICloseRequester, EventArgs> _requestClose;
        private ExportModeVM _selectedMode;

        public ExportDialogVM(StartExportDialogCommand command, IDocumentWindow documentWindow, IStatefulCommandHandlerContainer commands)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            MetaData = new ManualMetaData(command.Name, AbstractIcons.Export);
            // One entry per ExportMode value, in enum order.
            Modes = Enum.GetValues(typeof(ExportMode)).Cast<ExportMode>().Select(x => new ExportModeVM(x)).ToImmutableArray();
            _selectedMode = new ExportModeVM(command.ExportMode);
            // HasFlag lets both formats start checked when the command carries both flags.
            _isPptEnabled = command.ExportFormat.HasFlag(ExportFormat.PowerPoint);
            _isPdfEnabled = command.ExportFormat.HasFlag(ExportFormat.PDF);
            _isBakeGruntsChecked = command.BakeSettings == BakeSettings.Bake;

            var fullName = documentWindow.Presentation.FullName;
            var slides = documentWindow.Presentation.Slides;
            // An empty custom string is passed because only the Custom mode reads it.
            var indicesToKeep = IndicesToKeep(command.ExportMode, string.Empty);
            // The default name is the presentation's name without its extension plus a descriptor
            // of the kept slides.
            _fileName = Path.GetFileNameWithoutExtension(fullName) + ExportHelper.GetSlideRangeDescriptor(indicesToKeep, slides.Count, command.ExportMode, command.ExportType);
            _folderName = Path.GetDirectoryName(fullName);
            // Prefills the custom range with the initially kept slides, so switching to Custom
            // starts from the current choice.
            _customSlides = ExportHelper.GetSlideRangeDescriptorRaw(indicesToKeep, slides.Count);
            // The command is available only while ErrorText is empty.
            ConfirmCommand = new RelayCommand(OnConfirm, () => IsButtonEnabled);

            // Registers ErrorText as depending on each input, and IsButtonEnabled on ErrorText, so
            // an input change flows through both.
            foreach (var property in new[] { nameof(FileName), nameof(SelectedMode), nameof(CustomSlides), nameof(IsPptEnabled), nameof(IsPdfEnabled) })
                AddBinding(property, nameof(ErrorText));
            AddBinding(nameof(ErrorText), nameof(IsButtonEnabled));
            AddBinding(nameof(SelectedMode), nameof(ExportCustomVisible));
        }

        public string ButtonText => _command.Name;

        public ICommand ConfirmCommand { get; }

        public string CustomSlides
        {
            get => _customSlides;
            set => SetAndNotifyPropertyChanged(ref _customSlides, value);
        }

        /// <summary>
        /// Empty when the export can run.
        /// </summary>
        public string ErrorText
        {
            get
            {
                // Only the first failing rule is reported. With an empty name and no format
                // chosen, the text is just "Specify a file name".
                if (string.IsNullOrWhiteSpace(FileName))
                    return "Specify a file name";
                if (!IsPptEnabled && !IsPdfEnabled)
                    return "Choose PowerPoint, PDF or both";
                // A custom range that yields no slides is rejected, so Custom never exports an
                // empty presentation.
                if (SelectedMode.Value == ExportMode.Custom && IndicesToKeep(ExportMode.Custom, CustomSlides).IsEmpty)
                    return "Specify the slides to export, such as 1-4, 6";
                return string.Empty;
            }
        }

        public bool ExportCustomVisible => SelectedMode.Value == ExportMode.Custom;

        public string FileName
        {
            get => _fileName;
            set => SetAndNotifyPropertyChanged(ref _fileName, value);
        }

        /// <summary>
        /// Read for a file export only; a mail export attaches its files.
        /// </summary>
        public string FolderName
        {
            get => _folderName;
            set => SetAndNotifyPropertyChanged(ref _folderName, value);
        }

        public bool IsBakeGruntsChecked
        {
            get => _isBakeGruntsChecked;
            set => SetAndNotifyPropertyChanged(ref _isBakeGruntsChecked, value);
        }

        public bool IsButtonEnabled => ErrorText.Length == 0;

        public bool IsPdfEnabled
        {
            get => _isPdfEnabled;
            set => SetAndNotifyPropertyChanged(ref _isPdfEnabled, value);
        }

        public bool IsPptEnabled
        {
            get => _isPptEnabled;
            set => SetAndNotifyPropertyChanged(ref _isPptEnabled, value);
        }

        public IUIMetaData MetaData { get; }

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        public ImmutableArray<ExportModeVM> Modes { get; }

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        public ExportModeVM SelectedMode
        {
            get => _selectedMode;
            set => SetAndNotifyPropertyChanged(ref _selectedMode, value);
        }

        /// <summary>
        /// The selection and active slide are read at each call, so confirming uses the window's
        /// state at that moment, not its state when the dialog opened.
        /// </summary>
        private ImmutableArray<int> IndicesToKeep(ExportMode mode, string customSlides) =>
            ExportHelper.GetIndicesToKeep(_documentWindow.Selection, _documentWindow.ActiveSlide, _documentWindow.Presentation.Slides, mode, customSlides);

        private void OnConfirm()
        {
            var slides = _documentWindow.Presentation.Slides;
            var slidesToRemove = ExportHelper.CalculateSlidesToRemove(IndicesToKeep(SelectedMode.Value, CustomSlides), slides);
            // Builds the flags from the checkboxes; with both checked, the format is PowerPoint |
            // PDF. ErrorText guarantees at least one is set.
            var format = (IsPptEnabled ? ExportFormat.PowerPoint : 0) | (IsPdfEnabled ? ExportFormat.PDF : 0);
            var bake = IsBakeGruntsChecked ? BakeSettings.Bake : BakeSettings.NoChange;

            // The file name is trimmed but the folder is passed as typed.
            _commands.Bake(new ExportCommand(FileName.Trim(), FolderName, slidesToRemove, _command.ExportType, format, bake)).Execute();
            // The close request is raised only after Execute returns; if the export throws, the
            // dialog stays open.
            _requestClose.Raise(this, EventArgs.Empty);
        }
    }
}
