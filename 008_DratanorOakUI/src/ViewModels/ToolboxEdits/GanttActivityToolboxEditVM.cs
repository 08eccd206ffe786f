/*
 * View model for the toolbox that edits the selected Gantt activities: fill color, font size,
 * indentation level and separator. The constructor creates the child view models once, and each
 * Set call rebinds them to a new selection and page object. Set also creates a fresh fill color
 * source whose changes run SetGanttFillColorCommand. It subscribes to the page object's result so
 * the color source follows document changes, and it creates an environment trigger tied to the
 * selection pipeline. These per-selection resources are held in a SerialDisposable, so the next
 * Set or Dispose releases them.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed class GanttActivityToolboxEditVM : ViewModelBase, IEnvironmentTriggerProvider, IInjectableViewModel
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IConfiguration _configuration;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Assigning a new Disposable disposes the previous one, so resources from an earlier Set
        /// are released when Set runs again.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IViewModelFactory _viewModelFactory;
        /// <summary>
        /// Replaced on every Set; null until the first one.
        /// </summary>
        private ToolboxFillColorSelectorSource _fillColorSource;

        public GanttActivityToolboxEditVM(
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline,
            IResultInspector resultInspector,
            IViewModelFactory viewModelFactory,
            IConfiguration configuration)
        {
            _commands = commands;
            _selectionPipeline = selectionPipeline;
            _resultInspector = resultInspector;
            _viewModelFactory = viewModelFactory;
            _configuration = configuration;

            // The child view models are created once and then rebound on each Set call. They are
            // disposed together with this view model.
            IndentationLevelVM = _viewModelFactory.Create<IGanttActivityIndentationLevelPropertyVM>();
            SeparatorProperty = _viewModelFactory.Create<IGanttActivitySeparatorToggleVM>();
            FontSizeProperty = _viewModelFactory.Create<IToolboxFontSizePropertyVM>();
        }

        public ToolboxFillPropertyVM ColorProperty { get; private set; }

        public IEnvironmentTrigger EnvironmentTrigger { get; private set; }

        public IToolboxFontSizePropertyVM FontSizeProperty { get; }

        public IGanttActivityIndentationLevelPropertyVM IndentationLevelVM { get; }

        public IGanttActivitySeparatorToggleVM SeparatorProperty { get; }

        /// <summary>
        /// Configuration flags are read on each access rather than cached.
        /// </summary>
        public bool ShowAddSeparator => _configuration.IsEnabled("GanttAddSeparator");

        public bool ShowIndentation => _configuration.IsEnabled("GanttIndentation");

        /// <summary>
        /// Runs for each non-null result emitted for the page object and pushes the result's
        /// package and activity selector into the fill color source, keeping the displayed color in
        /// step with the document.
        /// </summary>
        private void Handle(
            IModifiablePageObjectResult pageObjectResult,
            ISyntaxNodeSelector selector,
            ImmutableArray<StructureDimensionKey> selectedActivityKeys)
        {
            var package = pageObjectResult.Package;
            _fillColorSource?.UpdateFromSource(package, selector);
        }

        private void OnColorChanged(
            IColorPointer value,
            IStaticCustomizationTarget target,
            PageObjectKey pageObjectKey)
        {
            // The command applies the color to the activity target and page object captured by the
            // Set call that built the current color source.
            _commands.Bake(new SetGanttFillColorCommand(value, target, pageObjectKey)).Execute();
        }

        public void Dispose()
        {
            // This releases the trigger, the result subscription and the color property from the
            // last Set, then the children created in the constructor.
            _subscription.Dispose();
            IndentationLevelVM.Dispose();
            SeparatorProperty.Dispose();
            FontSizeProperty.Dispose();
        }

        public void Set(
            ImmutableArray<StructureDimensionKey> selectedActivityKeys,
            PageObjectKey pageObjectKey,
            IColorSwatchSource colorSource)
        {
            // Fill color applies to the activities themselves, while font size applies to the text
            // within them, hence two separate composite targets.
            var target = CompositeCustomizationTarget.Create(
                selectedActivityKeys.Select(x => new GanttActivityCustomizationTarget(x)));

            var textFillTarget = CompositeCustomizationTarget.Create(
                selectedActivityKeys.Select(x => new TextWithinGanttActivityCustomizationTarget(x)));

            // The lambda captures this call's target and page object key, so later color changes
            // address this selection.
            _fillColorSource = new ToolboxFillColorSelectorSource(v => OnColorChanged( v,target,pageObjectKey));

            ColorProperty = ToolboxFillPropertyVM.Create(
                colorSource,
                _fillColorSource);

            IndentationLevelVM.Set(selectedActivityKeys, pageObjectKey);
            SeparatorProperty.Set(pageObjectKey, selectedActivityKeys);

            FontSizeProperty.Set(new GanttToolboxFontSizeSelectorSource(
                pageObjectKey,
                _commands,
                _resultInspector,
                textFillTarget));

            // Null emissions are dropped so Handle always receives a result.
            var disposable = _resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Subscribe(x => Handle(x, target.GetSelector(), selectedActivityKeys));

            EnvironmentTrigger = new ChartObjectSelectionEmptyTrigger(target, _selectionPipeline);

            // Bundles this selection's resources; the next Set or Dispose disposes all three
            // together.
            _subscription.Disposable = StableCompositeDisposable.Create(EnvironmentTrigger, disposable, ColorProperty);
        }
    }
}
