namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using Dratanor.Foundation;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.Commands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Modification.Styling;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.Services;
    using Dratanor.Oak.UI.ViewModels.PropertyEdits;
    using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
    using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;
    using System;
    using System.Collections.Generic;
    using System.Reactive.Linq;

    /// <summary>
    /// A <see cref="ViewModelBase"/> used to adjust the style and position of a selected
    /// chart legend element.
    /// </summary>
    public sealed class ChartLegendToolboxEditVM : ViewModelBase, IEnvironmentTriggerProvider, IDisposable
    {
        #region Fields
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly ToolboxFontColorSelectorSource _fontColorSource;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IResultInspector _resultInspector;
        private readonly ISyntaxNodeSelector _selector;
        private readonly IDisposable _subscription;
        private readonly IStaticCustomizationTarget _target;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="ChartLegendToolboxEditVM"/>.
        /// </summary>
        /// <param name="plotDefinitionKey">
        /// A <see cref="PlotDefinition"/> identifier used to identify plot manipulations
        /// made to the current legend.
        /// </param>
        /// <param name="pageObjectKey">
        /// An identifier for the <see cref="ChartLegendObject"/> being customized.
        /// </param>
        /// <param name="resultInspector">
        /// Used to inspect changes made to the document.
        /// </param>
        /// <param name="commands">
        /// A <see cref="IStatefulCommandHandlerContainer"/> used to track and edit document
        /// edits.
        /// </param>
        /// <param name="selectionPipeline">
        /// A source of chart grid selections.
        /// </param>
        /// <param name="colorSource">
        /// Used to produce a color selector.
        /// </param>
        /// <param name="viewModelFactory">
        /// Used to produce a font selector.
        /// </param>
        public ChartLegendToolboxEditVM(
            PlotDefinitionKey plotDefinitionKey,
            PageObjectKey pageObjectKey,
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline,
            IColorSwatchSource colorSource,
            IViewModelFactory viewModelFactory)
        {
            if (selectionPipeline == null)
            {
                throw new ArgumentNullException(nameof(selectionPipeline));
            }

            _plotDefinitionKey = plotDefinitionKey;
            _pageObjectKey = pageObjectKey;
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));

            // Target and selector are fixed for this instance: every edit and every update applies
            // to the legend labels of this single legend.
            _target = new LegendLabelsCustomizationTarget();
            _selector = _target.GetSelector();

            _fontColorSource = new ToolboxFontColorSelectorSource(OnFontColorChanged);

            FontColorProperty = ToolboxForegroundPropertyVM.Create(colorSource, _fontColorSource);

            // Unlike font colour, font size commands are built inside the selector source, which
            // gets the keys, commands and inspector directly.
            FontSizeProperty = viewModelFactory.Create<IToolboxFontSizePropertyVM>(vm =>
            {
                vm.Set(new LabelToolboxFontSizeSelectorSource(
                        _pageObjectKey,
                        _plotDefinitionKey,
                        commands,
                        resultInspector,
                        _target));
            });

            var options = new List<OptionVM<LegendSortingMode>>
                {
                    OptionVM.Create(LegendSortingMode.Visual, "Visual"),
                    OptionVM.Create(LegendSortingMode.ReversedVisual, "Reversed visual")
                };

            const AbstractIcons sortingIcon = AbstractIcons.List;
            // The default enum value is shown until the first result arrives through Handle and
            // replaces it with the legend's real sorting mode.
            var initialValue = default(LegendSortingMode);

            LegendSortProperty =
                new ImageButtonEnumPropertyEditVM<LegendSortingMode>(initialValue, options, sortingIcon)
                {
                    SetValueCommand = new RelayCommand<LegendSortingMode>(OnLegendSortModeChanged)
                };

            // Only non-null results for this page object reach Handle, and Handle further ignores
            // ones whose page object is not a ChartLegendObject.
            _subscription = _resultInspector
                .ObservePageObjectResult<IModifiablePageObjectResult>(_pageObjectKey)
                .ExceptNulls()
                .Subscribe(Handle);

            // Trigger fires when this page object is removed from the document, so the toolbox can
            // be closed.
            EnvironmentTrigger = PageObjectRemovedEnvironmentTrigger.Create(_resultInspector, pageObjectKey);
        }
        #endregion

        #region Properties
        /// <inheritdoc/>
        public IEnvironmentTrigger EnvironmentTrigger
        {
            get;
        }

        /// <summary>
        /// Gets the selection controller for the font color.
        /// </summary>
        public ToolboxForegroundPropertyVM FontColorProperty
        {
            get;
        }

        /// <summary>
        /// Gets the selection controller for the font size.
        /// </summary>
        public IToolboxFontSizePropertyVM FontSizeProperty
        {
            get;
        }

        /// <summary>
        /// Gets the selection controller for the legend sorting mode.
        /// </summary>
        public ImageButtonEnumPropertyEditVM<LegendSortingMode> LegendSortProperty
        {
            get;
        }
        #endregion

        #region Methods
        private void Handle(IModifiablePageObjectResult result)
        {
            // The result stream is typed only as IModifiablePageObjectResult, so the cast below is
            // valid only after this check.
            if (result.PageObject is ChartLegendObject == false)
            {
                return;
            }

            var package = result.Package;

            _fontColorSource?.UpdateFromSource(package, _selector);
            // Syncs the sort buttons with the document, including changes made by undo or by other
            // editors.
            LegendSortProperty.UpdateValue(((ChartLegendObject)result.PageObject).SortingMode);
        }

        private void OnFontColorChanged(IColorPointer value)
        {
            // Font colour is applied per plot definition and target, not per page object key.
            var baseCommand = new SetLabelFontColorCommand(value, _plotDefinitionKey, _target);
            var command = _commands.Bake(baseCommand);
            command.Execute();
        }

        private void OnLegendSortModeChanged(LegendSortingMode value)
        {
            var baseCommand = new SetLegendObjectSortingModeCommand(value, _pageObjectKey);
            var command = _commands.Bake(baseCommand);
            command.Execute();
        }
        #endregion

        #region IDisposable Members
        /// <inheritdoc/>
        public void Dispose()
        {
            // CompareExchangeTo lets only the first call through, so repeated or concurrent
            // Dispose calls release everything exactly once.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _subscription.Dispose();
            EnvironmentTrigger.Dispose();
            FontColorProperty.Dispose();
            FontSizeProperty.Dispose();
        }
        #endregion
    }
}
