/*
 * Builds a container that decides which commands the add-in can run at any moment and gives each
 * command a context to run in. Create first builds selection counters over the document window and
 * the selection pipeline, then evaluators for licence capabilities, configuration flags, clipboard
 * content, editability and the current chart or table selection. Each command type is registered
 * with one evaluator or a combination of them, so one evaluator instance is often shared by many
 * commands. The same evaluators are then handed to the container through RegisterDisposable, so
 * they live as long as the container does. The constructor only stores services; nothing is built
 * until Create is called.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.History;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Commands.Agenda;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.WebApi.Models;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using ILicenseCapabilityEvaluatorFactory = Dratanor.Oak.Core.Behavior.ILicenseCapabilityEvaluatorFactory;
using CanDeleteSelectedColumnsEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.CanDeleteSelectedColumnsEvaluator;
using CanDeleteSelectedRowsEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.CanDeleteSelectedRowsEvaluator;
using CanDeleteSelectedSeriesEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.CanDeleteSelectedSeriesEvaluator;
using CanExecuteEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.CanExecuteEvaluator;
using CanHideSelectedGanttColumnEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.CanHideSelectedGanttColumnEvaluator;
using HasActivePageEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.HasActivePageEvaluator;
using SelectedCategoryAxisCanResetEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.SelectedCategoryAxisCanResetEvaluator;
using SelectedLabelCanPlaceEvaluator = Dratanor.Oak.Core.Behavior.Evaluators.SelectedLabelCanPlaceEvaluator;
using DeleteDataColumnsCommand = Dratanor.Oak.Core.Commands.DeleteDataColumnsCommand;
using DeleteDataRowsCommand = Dratanor.Oak.Core.Commands.DeleteDataRowsCommand;
using DumpSystemInformationCommand = Dratanor.Oak.Core.Commands.DumpSystemInformationCommand;
using HideDimensionsCommand = Dratanor.Oak.Core.Commands.HideDimensionsCommand;
using InsertDimensionsCommand = Dratanor.Oak.Core.Commands.InsertDimensionsCommand;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Holds the services that the evaluators and command contexts need, and turns them into a
    /// fresh command container on each call to Create.
    /// </summary>
    public class StatefulCommandHandlerContainerFactory : IStatefulCommandHandlerContainerFactory
    {
        private readonly IApplicationStateManager _applicationStateManager;
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IClipboardService _clipboardService;
        private readonly IConfiguration _configuration;
        private readonly IScopedDependencyFactory _dependencyFactory;
        private readonly IDocumentWindow _documentWindow;
        /// <summary>
        /// The same history stack is passed into every PowerPointCommandContext built by the
        /// container, so commands from one container all record onto one shared stack.
        /// </summary>
        private readonly HistoryStack _historyStack;
        /// <summary>
        /// Used twice: Create asks it for one evaluator per licence capability, and it is also
        /// given to the CommandEvaluatorResolver inside the container.
        /// </summary>
        private readonly ILicenseCapabilityEvaluatorFactory _licenseCapabilityEvaluatorFactory;
        private readonly IMetricsTracker _metricsTracker;
        private readonly IProgressRecorder _progressRecorder;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;
        /// <summary>
        /// Only used by the slot-position evaluator, together with the result inspector and the
        /// document window.
        /// </summary>
        private readonly ISlideInterfaceModel _slideInterfaceModel;
        private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;
        private readonly IWindow _window;

        /// <summary>
        /// Only stores its arguments. The null checks throw ArgumentNullException with the
        /// parameter name, so a missing dependency shows up when the factory is built rather than
        /// later inside Create.
        /// </summary>
        public StatefulCommandHandlerContainerFactory(
            IWindow window,
            IScopedDependencyFactory dependencyFactory,
            IProjectPipeline projectPipeline,
            IResultInspector resultInspector,
            HistoryStack historyStack,
            IProgressRecorder progressRecorder,
            IMetricsTracker metricsTracker,
            IClipboardService clipboardService,
            IClipboardDataService clipboardDataService,
            IApplicationStateManager applicationStateManager,
            ITopLevelExceptionHandler topLevelExceptionHandler,
            IConfiguration configuration,
            ISelectionPipeline selectionPipeline,
            IDocumentWindow documentWindow,
            ISlideInterfaceModel slideInterfaceModel, 
            ILicenseCapabilityEvaluatorFactory licenseCapabilityEvaluatorFactory)
        {
            _window = window ?? throw new ArgumentNullException("window");
            _dependencyFactory = dependencyFactory ?? throw new ArgumentNullException("dependencyFactory");
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException("projectPipeline");
            _historyStack = historyStack ?? throw new ArgumentNullException("historyStack");
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException("progressRecorder");
            _metricsTracker = metricsTracker ?? throw new ArgumentNullException("metricsTracker");
            _clipboardService = clipboardService ?? throw new ArgumentNullException("clipboardService");
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException("clipboardDataService");
            _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException("applicationStateManager");
            _topLevelExceptionHandler = topLevelExceptionHandler ?? throw new ArgumentNullException("topLevelExceptionHandler");
            _configuration = configuration ?? throw new ArgumentNullException("configuration");
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException("selectionPipeline");
            _documentWindow = documentWindow ?? throw new ArgumentNullException("documentWindow");
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException("slideInterfaceModel");
            _licenseCapabilityEvaluatorFactory = licenseCapabilityEvaluatorFactory;
            _resultInspector = resultInspector ?? throw new ArgumentNullException("resultInspector");
        }

        /// <summary>
        /// Each call builds a new container with its own quantifiers and evaluators; nothing built
        /// here is reused between calls, while the injected services are shared by all containers.
        /// The order matters: the evaluators must exist before the registrations that use them, and
        /// RegisterDisposable runs last, after every registration, just before the container is
        /// returned.
        /// </summary>
        public IStatefulCommandHandlerContainer Create()
        {
            // Shapes are counted from the document window, while page objects are counted from the
            // selection pipeline; the two quantifiers feed separate families of evaluators below.
            var shapesQuantifier = new SelectedShapesQuantifier(_documentWindow);
            // This is the only quantifier handed to RegisterDisposable at the end of Create.
            var objectsQuantifier = new SelectedPageObjectsQuantifier(_selectionPipeline);

            // Two different quantifiers: SlidesQuantifier counts the slides of the presentation,
            // while SelectedSlidesQuantifier counts the slides that are selected. The export
            // registrations pick between them.
            var slidesQuantifier = new SlidesQuantifier(_documentWindow);
            var selectedSlidesQuantifier = new SelectedSlidesQuantifier(_documentWindow);

            // Evaluators
            var activeLicenseEvaluator = new ActiveLicenseEvaluator(_applicationStateManager);
            // One evaluator per licence capability, each created once and shared by every
            // registration that names it; a200 comes from Agenda200 and a500 from Agenda500. All
            // six are disposed through the container at the end of Create.
            var a200 = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.Agenda200);
            var a500 = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.Agenda500);
            var charts = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.Charts);
            var gannts = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.Gantt);
            var modifyPageObjectSizePositions = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.ModifyPageObjectSizePositions);
            var translationCounts = _licenseCapabilityEvaluatorFactory.Create(LicenseCapability.TranslationCounts);

            // Three selection-count evaluators over the same shape quantifier; commands choose the
            // one that matches how many shapes they need, for example SelectSimilarShapesCommand
            // takes oneObjectSelectedEvaluator and PasteIntoShapesCommand takes
            // multipleShapesSelectedEvaluator.
            var shapesSelected = new OneOrMoreShapesSelectedEvaluator(shapesQuantifier);
            var oneObjectSelectedEvaluator = new OneShapeSelectedEvaluator(shapesQuantifier);
            var multipleShapesSelectedEvaluator = new TwoOrMoreShapesSelectedEvaluator(shapesQuantifier);

            // Page-object counterparts to the shape evaluators above, built on the
            // selection-pipeline quantifier instead of the document window.
            var objectSelected = new OnePageObjectSelectedEvaluator(objectsQuantifier);
            var oneOrMoreObjectsSelected = new OneOrMorePageObjectsSelectedEvaluator(objectsQuantifier);

            // oneOfEither combines the shape evaluator and the page-object evaluator in an
            // AnyEvaluatorDecorator, for commands that can act on either kind of selection, such
            // as AlignCommand and ArrangeCommand.
            var oneOfEither = new AnyEvaluatorDecorator(shapesSelected, oneOrMoreObjectsSelected);
            // Both of these read both quantifiers at once, so a mixed selection of shapes and page
            // objects can count towards the total; SwapCommand uses anyTwo, while StackCommand and
            // DistributeCommand use oneOrMorePageFocus.
            var anyTwo = new AnyTwoShapesOrPageObjectsSelectedEvaluator(shapesQuantifier, objectsQuantifier);
            var oneOrMorePageFocus = new AnyTwoOrMoreShapesOrPageObjectsSelectedEvaluator(shapesQuantifier, objectsQuantifier);

            // Some selection evaluators are wrapped in ObservableCommandEvaluator and some are
            // not. The variable holds the wrapper where there is one, so both the registration and
            // the disposal act on the wrapper, not on the inner evaluator.
            var canDeleteSelectedColumnsEvaluator = new CanDeleteSelectedColumnsEvaluator(_selectionPipeline);
            var canUnhideSelectedColumnsEvaluator = new ObservableCommandEvaluator(new CanUnhideSelectedColumnsEvaluator(_selectionPipeline));
            var canUnhideSelectedRowsEvaluator = new ObservableCommandEvaluator(new CanUnhideSelectedRowsEvaluator(_selectionPipeline));
            var canDeleteSelectedRowsEvaluator = new CanDeleteSelectedRowsEvaluator(_selectionPipeline);
            var canSortSelectedColumnEvaluator = new ObservableCommandEvaluator(new CanSortSelectedColumnEvaluator(_selectionPipeline));
            var canSortSelectedRowEvaluator = new ObservableCommandEvaluator(new CanSortSelectedRowEvaluator(_selectionPipeline));

            // The predicate c => c > 0 turns a count into a yes or no: a presentation with 0
            // slides gives false, one with 3 slides gives true. The second line applies the same
            // test to the count of selected slides.
            var slidesSelectedEvaluator = new QuantityEvaluator(slidesQuantifier, c => c > 0);
            var selectedSlidesEvaluator = new QuantityEvaluator(selectedSlidesQuantifier, c => c > 0);

            // Reads the window to see whether there is an active page; many of the insert and
            // create commands below need it, and it is disposed with the container.
            var activePageExists = new HasActivePageEvaluator(_window);

            // Two clipboard checks: textCopyPasteEvaluator guards the pasting of cell data and
            // also gets the top-level exception handler, while canPasteModifiersEvaluator guards
            // the pasting of modifiers onto page objects.
            var textCopyPasteEvaluator = new CanPasteCellDataEvaluator(_clipboardService, _clipboardDataService, _topLevelExceptionHandler);
            var canPasteModifiersEvaluator = new CanPasteModifiersEvaluator(_clipboardService);

            // Besides the clipboard, this evaluator reads the configuration and the application
            // state; it guards the two repurposed-office paste commands.
            var canPasteEvaluator = new CanPasteEvaluator(_clipboardService, _configuration, _applicationStateManager);

            var labelSelected = new SelectedLabelCanPlaceEvaluator(_selectionPipeline);
            var slideGotOpened = new GotoSlideEvaluator(_documentWindow);
            // The variable name does not match the type: it holds a
            // SlotPositionsAvailableEvaluator built from the slide interface model, the result
            // inspector and the document window, and it guards the two page-object positioning
            // commands.
            var convertibleResultResultsAvailableEvaluator = new SlotPositionsAvailableEvaluator(_slideInterfaceModel, _resultInspector, _documentWindow);
            var selectedValueAxisCanReset = new ObservableCommandEvaluator(new SelectedValueAxisCanResetScaleEvaluator(_selectionPipeline, _resultInspector));
            var selectedCategoryAxisCanReset = new SelectedCategoryAxisCanResetEvaluator(_selectionPipeline, _resultInspector);
            var chartObjectSelectionCanResetAllSeries = new ObservableCommandEvaluator(new ChartObjectSelectionCanResetAllSeriesEvaluator(_selectionPipeline));
            var hasPlotDefinition = new CanDeleteSelectedSeriesEvaluator(_selectionPipeline);
            var ganttCanHideSelectedColumn = new CanHideSelectedGanttColumnEvaluator(_selectionPipeline);
            // The keys "Gantt" and "Agenda" are looked up in the injected configuration; they act
            // as feature switches on top of the licence checks in the Gantt and Agenda
            // registrations.
            var ganttFeatureEnabled = new ConfigurationEvaluator(_configuration, "Gantt");
            var agendaFeatureEnabled = new ConfigurationEvaluator(_configuration, "Agenda");
            // Presentation is read once, when Create runs, and the evaluator is given that object
            // rather than the window. presentationIsEditable is the most widely shared evaluator,
            // joined into most registrations that change the slides.
            var presentationIsEditable = new PresentationIsEditableEvaluator(_documentWindow.Presentation);

            // Despite its name, this variable is the container itself, and it is what Create
            // returns. The first argument is a function that takes the commands and returns a
            // factory; each call of that factory builds a new PowerPointCommandContext around the
            // shared selection pipeline, project pipeline and history stack.
            var containerFactory = new StatefulCommandHandlerContainer<ICommandContext>(
                commands => (() => new PowerPointCommandContext(
                        _selectionPipeline,
                        _projectPipeline,
                        _historyStack,
                        commands)),
                _dependencyFactory,
                _progressRecorder,
                _metricsTracker,
                new CommandEvaluatorResolver(_licenseCapabilityEvaluatorFactory),
                new AsyncCommandHandlerAdapterProvider(_topLevelExceptionHandler));

            // Every export and send command requires the TranslationCounts capability, a
            // presentation that is editable and a slide count above zero; the three evaluators are
            // combined in one AllEvaluatorDecorator per command.
            containerFactory.AddRegistration<ExportCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<SendAsPresentationPresetCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<SendPresentationAsPdfPresetCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));
            // The selected-slides commands here and on the StartExportSelectedSlidesPresetCommand
            // line use selectedSlidesEvaluator, so they look at the count of selected slides
            // rather than the count of all slides.
            containerFactory.AddRegistration<SendSelectedSlidesPresetCommand>(new AllEvaluatorDecorator(translationCounts, selectedSlidesEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<StartExportAsPresentationPresetCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<StartExportPresentationAsPdfPresetCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<StartExportSelectedSlidesPresetCommand>(new AllEvaluatorDecorator(translationCounts, selectedSlidesEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<StartExportDialogCommand>(new AllEvaluatorDecorator(translationCounts, slidesSelectedEvaluator, presentationIsEditable));

            // Diagnostic commands registered with activePageExists alone, with no licence or
            // editability evaluator.
            containerFactory.AddRegistration<DumpSystemInformationCommand>(activePageExists);
            containerFactory.AddRegistration<SaveRenderTestDataFromProjectCommand>(activePageExists);

            // The plain start command needs only the Agenda200 capability and an editable
            // presentation, while the to-selected variant also needs exactly one page object
            // selected, through objectSelected.
            containerFactory.AddRegistration<StartAddModifierCommand>(new AllEvaluatorDecorator(a200, presentationIsEditable));
            containerFactory.AddRegistration<StartAddModifierToSelectedCommand>(new AllEvaluatorDecorator(a200, objectSelected, presentationIsEditable));
            // A single evaluator wrapped in an AllEvaluatorDecorator; other commands pass
            // activeLicenseEvaluator directly, as on the GenerateChartLegendCommand line.
            containerFactory.AddRegistration<ChangePlotDefinitionCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator));

            containerFactory.AddRegistration<StartRibbonFunctionalityCommand>(new AllEvaluatorDecorator(activePageExists, presentationIsEditable));
            containerFactory.AddRegistration<StartCreateEmptyTableCommand>(new AllEvaluatorDecorator(a200, activePageExists, presentationIsEditable));
            // Agenda creation commands carry four evaluators: the Agenda200 capability, an active
            // page, the "Agenda" configuration switch and an editable presentation. The Gantt
            // counterpart swaps in the "Gantt" switch.
            containerFactory.AddRegistration<StartCreateAgendaChapterObjectCommand>(new AllEvaluatorDecorator(a200, activePageExists, agendaFeatureEnabled, presentationIsEditable));
            containerFactory.AddRegistration<StartCreateAgendaTableOfContentObjectCommand>(new AllEvaluatorDecorator(a200, activePageExists, agendaFeatureEnabled, presentationIsEditable));
            containerFactory.AddRegistration<StartCreateAgendaSectionCommand>(new AllEvaluatorDecorator(a200, activePageExists, agendaFeatureEnabled, presentationIsEditable));
            containerFactory.AddRegistration<StartCreateChartObjectCommand>(new AllEvaluatorDecorator(a200, activePageExists, presentationIsEditable));
            containerFactory.AddRegistration<StartCreateGanttObjectCommand>(new AllEvaluatorDecorator(a200, activePageExists, ganttFeatureEnabled, presentationIsEditable));
            containerFactory.AddRegistration<ConvertSelectedChartToGruntCommand>(new AllEvaluatorDecorator(a200, presentationIsEditable));

            containerFactory.AddRegistration<CreateStaticTableObjectCommand>(new AllEvaluatorDecorator(activePageExists, presentationIsEditable));
            // Chart legend and page-object placement commands are registered with the
            // active-licence evaluator alone, with no check on the active page or the selection.
            containerFactory.AddRegistration<GenerateChartLegendCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<DeleteChartLegendsCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<InsertPageObjectCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<SelectPageObjectCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<PlacePageObjectCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<DirectPlacePageObjectCommand>(activeLicenseEvaluator);
            containerFactory.AddRegistration<ImprovedPlacePageObjectCommand>(activeLicenseEvaluator);
            // These registrations pass the Agenda200 capability evaluator on its own, with no
            // page, selection or editability check.
            containerFactory.AddRegistration<InsertPageObjectFromResourceDataCommand>(a200);
            containerFactory.AddRegistration<InsertPageObjectTemplateCommand>(a200);
            containerFactory.AddRegistration<CreateRandomTableObjectCommand>(activePageExists);
            containerFactory.AddRegistration<CreateStaticChartObjectCommand>(activePageExists);
            containerFactory.AddRegistration<CreateEmptyTableCommand>(new AllEvaluatorDecorator(a200, activePageExists));
            containerFactory.AddRegistration<CreateTableFromClipboardCommand>(new AllEvaluatorDecorator(a200, activePageExists));
            containerFactory.AddRegistration<InsertChartObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<InsertGanttObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<InsertAgendaChapterCommand>(new AllEvaluatorDecorator(a200, activePageExists, agendaFeatureEnabled));
            containerFactory.AddRegistration<InsertAgendaSectionCommand>(new AllEvaluatorDecorator(a200, activePageExists, agendaFeatureEnabled));
            containerFactory.AddRegistration<CutPageObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<DuplicateSelectedSlideObjectsCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<SetBoundsCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<SetShapeBoundsCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists));
            containerFactory.AddRegistration<PastePageObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, activePageExists, presentationIsEditable));
            containerFactory.AddRegistration<CreateChartFromExcelClipboardDataCommand>(new AllEvaluatorDecorator(a200, activePageExists));
            containerFactory.AddRegistration<StartExcelDataSourceWizardCommand>(new AllEvaluatorDecorator(activePageExists, activeLicenseEvaluator));
            // The text-formatting and toggle commands from here on share one pattern, an active
            // licence plus one selected page object, with each command getting its own
            // AllEvaluatorDecorator around the same two shared instances.
            containerFactory.AddRegistration<AddModifierCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<AddModifiersCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            // Besides a licence and at least one selected page object, this command needs
            // canPasteModifiersEvaluator, so it also depends on what is on the clipboard.
            containerFactory.AddRegistration<AddClipboardModifiersToSelectedPageObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, oneOrMoreObjectsSelected, canPasteModifiersEvaluator));
            containerFactory.AddRegistration<AddModifiersToSelectedPageObjectCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, oneOrMoreObjectsSelected));
            containerFactory.AddRegistration<SetStaticBackgroundColorCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetStaticFontSizeCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetStaticFontColorCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetBoldCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetParagraphSpacingCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetItalicCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetUnderlineCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<SetHorizontalAlignmentCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            // The Agenda object commands are guarded by the Charts capability together with the
            // "Agenda" configuration switch, not by the Agenda200 or Agenda500 capability.
            containerFactory.AddRegistration<SetAgendaObjectColumnVisibilityCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticFontSizeCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticBoldCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticFontColorCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticFillColorCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticItalicCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaObjectStaticUnderlineCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<HarmonizeAgendaObjectBoundsCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<HarmonizeAgendaObjectModifiersCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<LinkAgendaPageObjectPositionCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaStaticFontFamilyCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<SetAgendaLabelCommand>(new AllEvaluatorDecorator(charts, agendaFeatureEnabled));
            containerFactory.AddRegistration<ToggleBoldCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleItalicCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleUnderlineCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleTextAlignmentLeftCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleTextAlignmentCenterCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleTextAlignmentRightCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            // Uses multipleShapesSelectedEvaluator, so this paste waits for a selection of two or
            // more shapes and an editable presentation.
            containerFactory.AddRegistration<PasteIntoShapesCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, multipleShapesSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<CopyCellDataToClipboardCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<DuplicateCellsCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ClearTableObjectCellsCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<CutCellDataCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            // Pasting cell data adds textCopyPasteEvaluator to the licence and selection checks,
            // so clipboard content also decides whether the command can run.
            containerFactory.AddRegistration<PasteCellDataFromClipboardCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected, textCopyPasteEvaluator));
            // Table structure commands from here on are tied to the Agenda500 capability; a few
            // add a selection evaluator, such as the selected column and row delete and sort
            // commands.
            containerFactory.AddRegistration<ResetColumnStructureCommand>(a500);
            containerFactory.AddRegistration<ResetRowStructureCommand>(a500);
            // Builds a new AnyEvaluatorDecorator over the same two evaluators that oneOfEither
            // combines, then adds the Gantt capability evaluator in an AllEvaluatorDecorator.
            containerFactory.AddRegistration<DeleteShapesAndGruntObjectsCommand>(new AllEvaluatorDecorator(gannts, new AnyEvaluatorDecorator(shapesSelected, oneOrMoreObjectsSelected)));
            // Both positioning commands share the slot-position evaluator with no licence
            // evaluator beside it.
            containerFactory.AddRegistration<StartPositionObjectCommand>(convertibleResultResultsAvailableEvaluator);
            containerFactory.AddRegistration<SetPageObjectPositionsCommand>(convertibleResultResultsAvailableEvaluator);
            containerFactory.AddRegistration<DeleteDataRowsCommand>(a500);
            containerFactory.AddRegistration<DeleteDataColumnsCommand>(a500);
            containerFactory.AddRegistration<AddBlankDimensionsCommand>(a500);
            containerFactory.AddRegistration<InsertDimensionsCommand>(a500);
            containerFactory.AddRegistration<DuplicateColumnsCommand>(a500);
            containerFactory.AddRegistration<DuplicateRowsCommand>(a500);
            // The delete-selected commands combine Agenda500 with a selection-pipeline evaluator,
            // while the unhide commands on the next lines are registered with their observable
            // wrapper alone.
            containerFactory.AddRegistration<DeleteSelectedColumnsCommand>(new AllEvaluatorDecorator(a500, canDeleteSelectedColumnsEvaluator));
            containerFactory.AddRegistration<DeleteSelectedRowsCommand>(new AllEvaluatorDecorator(a500, canDeleteSelectedRowsEvaluator));
            containerFactory.AddRegistration<DeleteDimensionsCommand>(a500);
            containerFactory.AddRegistration<HideDimensionsCommand>(a500);
            containerFactory.AddRegistration<UnhideDimensionsCommand>(a500);
            // The registered object is the ObservableCommandEvaluator wrapper created earlier,
            // which is also the object handed to RegisterDisposable.
            containerFactory.AddRegistration<UnhideSelectedColumnsCommand>(canUnhideSelectedColumnsEvaluator);
            containerFactory.AddRegistration<UnhideSelectedRowsCommand>(canUnhideSelectedRowsEvaluator);
            containerFactory.AddRegistration<SortBySelectedColumnCommand>(new AllEvaluatorDecorator(a500, canSortSelectedColumnEvaluator));
            containerFactory.AddRegistration<SortBySelectedRowCommand>(new AllEvaluatorDecorator(a500, canSortSelectedRowEvaluator));
            containerFactory.AddRegistration<StartInsertTemplateCommand>(new AllEvaluatorDecorator(a200, activePageExists));
            containerFactory.AddRegistration<ShowSavePageObjectToDiskCommand>(a200);
            containerFactory.AddRegistration<ShowSaveSlideAsTemplatesCommand>(a200);
            containerFactory.AddRegistration<SaveSelectedSlidesAsTemplatesCommand>(a200);
            // The axis reset commands use selection evaluators alone. The value-axis one is the
            // observable wrapper, while the category-axis evaluator is shared by this next line
            // and by ResetCategoryAxisCommand further down.
            containerFactory.AddRegistration<ResetValueAxisScaleCommand>(selectedValueAxisCanReset);
            containerFactory.AddRegistration<ResetValueCategoryAxisScaleCommand>(selectedCategoryAxisCanReset);
            containerFactory.AddRegistration<SetLabelPlacementForSelectionCommand>(new AllEvaluatorDecorator(charts, labelSelected));
            // Registered with the evaluator built on GotoSlideEvaluator over the document window,
            // its only condition.
            containerFactory.AddRegistration<ShowDataConnectionManagerDialogCommand>(slideGotOpened);
            containerFactory.AddRegistration<ResetChartObjectStructureCommand>(new AllEvaluatorDecorator(charts, chartObjectSelectionCanResetAllSeries));
            containerFactory.AddRegistration<DeleteShapesCommand>(shapesSelected);
            containerFactory.AddRegistration<ToggleExcelPastingOverriddenCommand>(new AllEvaluatorDecorator(a200, presentationIsEditable));
            containerFactory.AddRegistration<ToggleDataWarningsCommand>(new AllEvaluatorDecorator(charts, presentationIsEditable));
            containerFactory.AddRegistration<ToggleMultiSelectionEnabledForNativeShapesCommand>(new AllEvaluatorDecorator(gannts, presentationIsEditable));
            containerFactory.AddRegistration<ToggleImprovedInsertionCommand>(new AllEvaluatorDecorator(gannts, presentationIsEditable));
            // The only command guarded by the ModifyPageObjectSizePositions capability, passed
            // alone.
            containerFactory.AddRegistration<SetPlotLabelTextCommand>(modifyPageObjectSizePositions);
            containerFactory.AddRegistration<ToggleChartBoldCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleChartItalicCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ToggleChartUnderlineCommand>(new AllEvaluatorDecorator(activeLicenseEvaluator, objectSelected));
            containerFactory.AddRegistration<ShowCreateExcelConnectionCommand>(a200);
            containerFactory.AddRegistration<SetGanttColumnVisibilityCommand>(new AllEvaluatorDecorator(charts, ganttCanHideSelectedColumn));
            containerFactory.AddRegistration<ResetCategoryAxisCommand>(selectedCategoryAxisCanReset);
            // Both repurposed paste commands need canPasteEvaluator and an editable presentation,
            // with no licence evaluator added here.
            containerFactory.AddRegistration<PasteRepurposedOfficeCommand>(new AllEvaluatorDecorator(canPasteEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<ShowPasteSpecialRepurposedOfficeCommand>(new AllEvaluatorDecorator(canPasteEvaluator, presentationIsEditable));
            // The layout tools from here to the end carry the Gantt capability evaluator plus
            // editability, and differ only in the selection evaluator: oneOfEither,
            // oneOrMorePageFocus, anyTwo, shapesSelected, oneObjectSelectedEvaluator or
            // activePageExists.
            containerFactory.AddRegistration<AlignCommand>(new AllEvaluatorDecorator(gannts, oneOfEither, presentationIsEditable));
            containerFactory.AddRegistration<StackCommand>(new AllEvaluatorDecorator(gannts, oneOrMorePageFocus, presentationIsEditable));
            containerFactory.AddRegistration<DistributeCommand>(new AllEvaluatorDecorator(gannts, oneOrMorePageFocus, presentationIsEditable));
            containerFactory.AddRegistration<ClearTextCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            // anyTwo reads both quantifiers, so a shape and a page object selected together can
            // count as the two items this command needs.
            containerFactory.AddRegistration<SwapCommand>(new AllEvaluatorDecorator(gannts, anyTwo, presentationIsEditable));
            containerFactory.AddRegistration<ArrangeCommand>(new AllEvaluatorDecorator(gannts, oneOfEither, presentationIsEditable));
            containerFactory.AddRegistration<ArrangeMenuCommand>(new AllEvaluatorDecorator(gannts, oneOfEither, presentationIsEditable));
            containerFactory.AddRegistration<SameSizeCommand>(new AllEvaluatorDecorator(gannts, oneOfEither, presentationIsEditable));
            containerFactory.AddRegistration<SameSizeMenuCommand>(new AllEvaluatorDecorator(gannts, oneOfEither, presentationIsEditable));
            containerFactory.AddRegistration<SetMarginCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            containerFactory.AddRegistration<OpenMarginControlCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            containerFactory.AddRegistration<MarginMenuCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            containerFactory.AddRegistration<SelectSimilarShapesCommand>(new AllEvaluatorDecorator(gannts, oneObjectSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<SelectSimilarShapesMenuCommand>(new AllEvaluatorDecorator(gannts, oneObjectSelectedEvaluator, presentationIsEditable));
            containerFactory.AddRegistration<AutofitCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            containerFactory.AddRegistration<AutofitMenuCommand>(new AllEvaluatorDecorator(gannts, shapesSelected, presentationIsEditable));
            // A new CanExecuteEvaluator, with no arguments, is created inline as the middle
            // evaluator here, so this command depends on the Gantt capability and editability.
            containerFactory.AddRegistration<InsertStickyNoteCommand>(new AllEvaluatorDecorator(gannts, new CanExecuteEvaluator(), presentationIsEditable));
            containerFactory.AddRegistration<SetLanguageCommand>(new AllEvaluatorDecorator(gannts, activePageExists, presentationIsEditable));
            containerFactory.AddRegistration<SetLanguageMenuCommand>(new AllEvaluatorDecorator(gannts, activePageExists, presentationIsEditable));

            // Hands the shared evaluators to the container so that they are released with it.
            // Decorators and inline evaluators built in the registration lines are not listed, and
            // a new evaluator that should be released with the container needs its own line here.
            containerFactory.RegisterDisposable(activeLicenseEvaluator);
            containerFactory.RegisterDisposable(a200);
            containerFactory.RegisterDisposable(a500);
            containerFactory.RegisterDisposable(charts);
            containerFactory.RegisterDisposable(gannts);
            containerFactory.RegisterDisposable(modifyPageObjectSizePositions);
            containerFactory.RegisterDisposable(translationCounts);
            containerFactory.RegisterDisposable(activePageExists);
            containerFactory.RegisterDisposable(canPasteEvaluator);
            containerFactory.RegisterDisposable(textCopyPasteEvaluator);
            containerFactory.RegisterDisposable(canPasteModifiersEvaluator);
            containerFactory.RegisterDisposable(slideGotOpened);
            containerFactory.RegisterDisposable(canUnhideSelectedColumnsEvaluator);
            containerFactory.RegisterDisposable(canUnhideSelectedRowsEvaluator);
            containerFactory.RegisterDisposable(canDeleteSelectedColumnsEvaluator);
            containerFactory.RegisterDisposable(canDeleteSelectedRowsEvaluator);
            containerFactory.RegisterDisposable(ganttCanHideSelectedColumn);
            containerFactory.RegisterDisposable(canSortSelectedColumnEvaluator);
            containerFactory.RegisterDisposable(canSortSelectedRowEvaluator);
            containerFactory.RegisterDisposable(chartObjectSelectionCanResetAllSeries);
            containerFactory.RegisterDisposable(hasPlotDefinition);
            containerFactory.RegisterDisposable(labelSelected);
            containerFactory.RegisterDisposable(selectedValueAxisCanReset);
            // The page-object quantifier is the only quantifier passed here; the shape and slide
            // quantifiers are not.
            containerFactory.RegisterDisposable(objectsQuantifier);
            containerFactory.RegisterDisposable(selectedCategoryAxisCanReset);
            containerFactory.RegisterDisposable(ganttFeatureEnabled);
            containerFactory.RegisterDisposable(agendaFeatureEnabled);
            // presentationIsEditable, which holds the presentation read at the start of Create, is
            // the last object registered before the container is returned.
            containerFactory.RegisterDisposable(presentationIsEditable);
            // The caller receives the fully wired container; since every call to Create builds new
            // evaluators, two containers from the same factory share only the injected services.
            return containerFactory;
        }
    }
}
