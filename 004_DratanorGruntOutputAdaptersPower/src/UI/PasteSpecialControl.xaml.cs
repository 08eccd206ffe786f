/*
 * Builds a paste-special panel whose choices depend on what the clipboard held when the panel was
 * created. The constructor subscribes to clipboard changes and fills three option groups once:
 * native and image or rule choices, grid choices, and a chart choice. Most options wrap a command
 * baked into a handler and run through OnPasteClicked. That method raises RequestClose, runs the
 * handler, swallows clipboard access failures and rethrows some data and Excel failures as
 * user-viewable exceptions. The native and image options skip that filtering but also request
 * closing first. Any clipboard change after construction requests closing as well, and Dispose
 * ends that subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dratanor.Events;
using Dratanor.Data.Exceptions;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Library.Clipboard;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Data.Exceptions;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.Office.Exceptions;
using Grunt.Sources.Excel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Interaction logic for PasteSpecialControl.xaml
    /// </summary>
    public partial class PasteSpecialControl : IViewableWithMetaData, ICloseRequester, IDisposable, INotifyPropertyChanged
    {
        /// <inheritdoc/>
        public   event                                      PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Handle for the clipboard-change subscription; Dispose releases it so a discarded panel
        /// stops requesting to close.
        /// </summary>
        private readonly IDisposable                         _clipboardChangedSubscription;
        private readonly IClipboardHook                      _clipboardHook;
        private readonly IClipboardService                   _clipboardService;
        /// <summary>
        /// Bake turns each command object into the executable handler an option runs.
        /// </summary>
        private readonly IStatefulCommandHandlerContainer    _commands;
        private          Events.EventSource<IViewableWithMetaData, EventArgs>      _metaDataChanged;
        /// <summary>
        /// Raised before every paste and on every clipboard change, asking the host to close the
        /// panel.
        /// </summary>
        private          Events.EventSource<ICloseRequester, EventArgs>            _requestClose;
        
        public PasteSpecialControl(
                IClipboardHook                   clipboardHook,
                IClipboardService                clipboardService,
                IStatefulCommandHandlerContainer commands)
        {
            _clipboardHook = clipboardHook ?? throw new ArgumentNullException(nameof (clipboardHook));
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof (clipboardService));
            _commands = commands ?? throw new ArgumentNullException(nameof (commands));

            // Because the options are computed only once below, a later clipboard change closes
            // the panel instead of updating it.
            _clipboardChangedSubscription = _clipboardHook.ClipboardChanged.Subscribe(_ => OnClipboardChanged());

            // The groups must exist before PopulateOptions fills them and before
            // InitializeComponent loads the XAML.
            VisualGridOptions = new ObservableCollection<PasteOptionVM>();
            ChartOptions = new ObservableCollection<PasteOptionVM>();
            OtherOptions = new ObservableCollection<PasteOptionVM>();

            PopulateOptions();

            InitializeComponent();
        }
        
        public ObservableCollection<PasteOptionVM> ChartOptions { get; }
        
        public Int32 Columns => 3;
        
        public IUIMetaData MetaData => new ManualMetaData("Paste special", AbstractIcons.Paste16);
        
        public ObservableCollection<PasteOptionVM> OtherOptions { get; }
        
        /// <summary>
        /// The Show flags read Count on each access and raise no change notification, so they
        /// reflect the groups as filled in the constructor.
        /// </summary>
        public Boolean ShowChartOptions => ChartOptions.Count > 0;
        
        public Boolean ShowOtherOptions => OtherOptions.Count > 0;
        
        public Boolean ShowVisualGridOptions => VisualGridOptions.Count > 0;
        
        public ObservableCollection<PasteOptionVM> VisualGridOptions { get; }

        /// <inheritdoc/>
        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        /// <inheritdoc/>
        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();
        
        /// <summary>
        /// The command is baked once when the option is built, and each click runs that same
        /// handler through OnPasteClicked. The generic parameter lets any command type reach Bake.
        /// </summary>
        private            PasteOptionVM    CreatePasteOption<T>(T command, String name, String tooltip, AbstractIcons icon = AbstractIcons.Paste16)
        {
            var handler = _commands.Bake(command);

            return new PasteOptionVM(new RelayCommand(() => OnPasteClicked(handler)), name, tooltip, icon);
        }
        
        /// <summary>
        /// The source data is embedded, while the link option is kept as it is.
        /// </summary>
        private            PasteOptionVM    GetEmbeddedPasteOption(PageObjectResourceData pageObjectResourceData)
        {
            var command = new InsertPageObjectFromResourceDataCommand(
                    pageObjectResourceData,
                    DataServiceEmbedState.Embed,
                    DataServiceLinkOptions.KeepLink);

            return CreatePasteOption(
                    command,
                    "Embedded",
                    "Paste with embedded data source",
                    AbstractIcons.Table16);
        }

        /// <summary>
        /// Runs PasteNative directly, so OnPasteClicked's exception handling does not apply.
        /// </summary>
        private            PasteOptionVM    GetImagePasteOption()
        {
            return new PasteOptionVM(
                    new RelayCommand(PasteNative),
                    "Image",
                    "Paste as vector image",
                    AbstractIcons.Image16);
        }
        
        private            PasteOptionVM    GetModifiersPasteOption(ModifierResourceData modifierResourceData)
        {
            var command = new AddModifiersToSelectedPageObjectCommand(modifierResourceData);

            return CreatePasteOption(
                    command,
                    "Rule",
                    "Paste rule",
                    AbstractIcons.Modifier16);
        }
        
        /// <summary>
        /// Uses OnNativePasteClicked rather than OnPasteClicked, so its failures are not filtered
        /// or rewrapped.
        /// </summary>
        private            PasteOptionVM    GetNativePasteOption()
        {
            return new PasteOptionVM(
                    new RelayCommand(OnNativePasteClicked),
                    "Native",
                    "Paste using native PowerPoint dialog",
                    AbstractIcons.Table16);
        }
        
        private            PasteOptionVM    GetNewTableObjectWithEmbeddedDataPasteOption()
        {
            // Embed creates the new table with its own copy of the clipboard data; the Keep
            // variant in GetNormalExcelPasteOption keeps the Excel source.
            var command = new CreateTableFromClipboardCommand(DataServiceEmbedState.Embed);

            return CreatePasteOption(
                    command,
                    "Embedded",
                    "Paste with embedded data source",
                    AbstractIcons.Table16);
        }

        private            PasteOptionVM    GetNormalChartExcelPasteOption()
        {
            var command = new StartCreateChartObjectCommand();
            
            return CreatePasteOption(
                    command,
                    "XL source",
                    "Paste Chart with Excel data source",
                    AbstractIcons.Excel16);
        }
        
        private            PasteOptionVM    GetNormalExcelPasteOption()
        {
            var command = new CreateTableFromClipboardCommand(DataServiceEmbedState.Keep);

            return CreatePasteOption(
                    command,
                    "XL source",
                    "Paste Grid with Excel data source",
                    AbstractIcons.Excel16);
        }

        private            PasteOptionVM    GetNormalPasteOption(PageObjectResourceData pageObjectResourceData)
        {
            // Same resource data as the embedded option, but with Keep, so the object's existing
            // data service state is retained.
            var command = new InsertPageObjectFromResourceDataCommand(
                    pageObjectResourceData,
                    DataServiceEmbedState.Keep,
                    DataServiceLinkOptions.KeepLink);

            return CreatePasteOption(
                    command,
                    "XL source",
                    "Paste Grid with broken Excel data source",
                    AbstractIcons.Excel16);
        }

        private            void             OnClipboardChanged()
        {
            _requestClose.Raise(this, EventArgs.Empty);
        }

        private            void             OnNativePasteClicked()
        {
            // Close is requested before the native command runs, so the panel is asked to go away
            // even if the command throws.
            _requestClose.Raise(this, EventArgs.Empty);

            _commands.Bake(new PasteSpecialNativeCommand()).Execute();
        }

        private            void             OnPasteClicked(ICommandHandler commandHandler)
        {
            // Closing is requested before the handler runs, so it happens whether or not the paste
            // succeeds.
            _requestClose.Raise(this, EventArgs.Empty);
            
            try
            {
                // Failures to open or close the clipboard, or bad clipboard data, are swallowed
                // and the paste does nothing. The four data, Excel and file exceptions below are
                // rewrapped through UserViewableException.CreateFromException and rethrown. Any
                // other exception passes up unchanged.
                commandHandler.Execute();
            }
            catch (Exception ex) when (
                       ex is ClipboardCantOpenException
                    || ex is ClipboardCantCloseException
                    || ex is ClipboardBadDataException)
            {
                // Left Empty: The paste operation has failed.
            }
            catch (DataLimitExceededException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (NamedRangeMissingException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (ExcelSuspendedException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
            catch (UnsavedFileException ex)
            {
                throw UserViewableException.CreateFromException(ex);
            }
        }

        private            void             PasteNative()
        {
            _requestClose.Raise(this, EventArgs.Empty);

            _commands.Bake(new PasteNativeCommand()).Execute();
        }

        private            void             PopulateOptions()
        {
            // The native option comes first in OtherOptions and is offered whatever the clipboard
            // holds.
            OtherOptions.Add(GetNativePasteOption());

            // Excel options
            if (_clipboardService.HasExcelData())
            {
                // Excel data yields two grid options, one keeping the Excel source and one
                // embedding the data in a new table.
                VisualGridOptions.Add(GetNormalExcelPasteOption());
                VisualGridOptions.Add(GetNewTableObjectWithEmbeddedDataPasteOption());

                // The chart option appears only when the clipboard service configuration enables
                // charts.
                if (_clipboardService.Configuration.Charts)
                {
                    ChartOptions.Add(GetNormalChartExcelPasteOption());
                }
            }

            // Dratanor options
            var clipboardDataOption = _clipboardService.GetResourceData();

            // This check is independent of the Excel one, so a clipboard holding both lists Excel
            // options first. For example, Excel data plus page-object data with a non-embedded
            // service gives four grid options: XL source, Embedded, XL source, Embedded.
            if (clipboardDataOption.HasValue)
            {
                switch (clipboardDataOption.Value)
                {
                    case PageObjectResourceData pageObjectResourceData:

                        VisualGridOptions.Add(GetNormalPasteOption(pageObjectResourceData));

                        // The embedded choice is offered only when a data service exists and is
                        // not already an EmbeddedDataService; otherwise only the normal option is
                        // added.
                        if (pageObjectResourceData.DataService.HasValue &&
                            !(pageObjectResourceData.DataService.Value is Dratanor.Data.DataServices.EmbeddedDataService))
                        {
                            VisualGridOptions.Add(GetEmbeddedPasteOption(pageObjectResourceData));
                        }

                        // The image choice is added only for page-object data, after the native
                        // option.
                        OtherOptions.Add(GetImagePasteOption());

                        break;

                    case ModifierResourceData modifierResourceData:

                        OtherOptions.Add(GetModifiersPasteOption(modifierResourceData));

                        break;

                    // Any other resource type makes PopulateOptions throw, so the constructor
                    // fails before InitializeComponent runs.
                    default: throw new NotSupportedException("Unknown clipboard data type");
                }
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Only the clipboard subscription is released; the option collections and handlers are
            // left as they are.
            _clipboardChangedSubscription.Dispose();
        }
    }
}
