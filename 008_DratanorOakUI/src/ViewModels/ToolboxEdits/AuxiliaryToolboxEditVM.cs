/*
 * Drives the toolbox editor for one modifier auxiliary on a chart: fill colour, line thickness,
 * dash style and a label toggle. Set builds the child editors, binding each edit callback to the
 * given customization target and plot definition key, and subscribes to the page object's syntax
 * package stream. Each package that stream emits goes through Handle, which refreshes the child
 * editors from the package and decides which controls this kind of auxiliary shows. Edits flow the
 * other way as commands that are baked by the command container and executed at once. The editor
 * properties stay null until Set has run.
 */
using System;
using System.Reactive.Disposables;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed partial class AuxiliaryToolboxEditVM 
        : ViewModelBase, IEnvironmentTriggerProvider, IViewable, IInjectableViewModel, IDisposable
    {
        /// <summary>
        /// Each edit command passes through this container's Bake and is then executed.
        /// </summary>
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IResultInspector _resultInspector;
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IViewModelFactory _viewModelFactory;
        /// <summary>
        /// Holds the disposables of the latest Set. Assigning a new composite disposes the previous
        /// one, so calling Set again drops the old package subscription and trigger.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();
        /// <summary>
        /// Kept as a field so Handle can push package values into the source that FillColorProperty
        /// was built on.
        /// </summary>
        private ToolboxFillColorSelectorSource _fillSource;

        public AuxiliaryToolboxEditVM(IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, IViewModelFactory viewModelFactory)
        {
            _commands = commands;
            _selectionPipeline = selectionPipeline;
            _resultInspector = resultInspector;
            _viewModelFactory = viewModelFactory;
        }
        
        public IEnvironmentTrigger EnvironmentTrigger { get; private set; }

        public ToolboxFillPropertyVM FillColorProperty { get; private set; }

        public LineDashStylePropertyEditVM LineDashStyleProperty { get; private set; }

        public ToolboxThicknessPropertyEditVM LineThicknessProperty { get; private set; }

        public bool ShowDashStyle { get; private set; }

        public bool ShowLabelToggle { get; private set; }

        public AuxiliaryLabelToggleVM ToggleLabelProperty { get; private set; }

        /// <summary>
        /// Runs for each package that the subscription made in Set emits. If no chart result is
        /// found for the page object, it returns before touching any editor or visibility flag, so
        /// the controls keep their previous state.
        /// </summary>
        private void Handle(PageObjectKey pageObjectKey, ModifierAuxiliaryKey auxiliaryKey, ISyntaxPackageResult package, ISyntaxNodeSelector selector)
        {
            var chartResult = _resultInspector.FindPageObjectResult<ChartObjectResult>(pageObjectKey);
            if (chartResult == null)
            {
                return;
            }

            // The null-conditional calls make these refreshes no-ops on editors that have not been
            // assigned yet.
            _fillSource?.UpdateFromSource(package, selector);
            LineThicknessProperty?.UpdateFromSource<LineThicknessProperty>(package, selector);
            LineDashStyleProperty?.UpdateValue(ResolveDashStyle(package, selector));

            // Visibility follows the runtime type of the auxiliary. A value line shows both dash
            // style and the label toggle, and a connector shows only dash style. A key that finds
            // nothing (null) hides both, and any other auxiliary shows only the label toggle.
            var auxiliary = _resultInspector.FindAuxiliary(auxiliaryKey);
            switch (auxiliary)
            {
                case ValueLineModifierAuxiliary valueLine:
                    ShowDashStyle = true;
                    ShowLabelToggle = true;
                    break;
                case ConnectorModifierAuxiliary connector:
                    ShowDashStyle = true;
                    ShowLabelToggle = false;
                    break;
                case null:
                    ShowDashStyle = false;
                    ShowLabelToggle = false;
                    break;
                default:
                    ShowDashStyle = false;
                    ShowLabelToggle = true;
                    break;
            }
            // ShowDashStyle and ShowLabelToggle are plain auto-properties, so the view learns of
            // the new values only through these explicit notifications.
            OnPropertyChanged("ShowDashStyle");
            OnPropertyChanged("ShowLabelToggle");
        }

        /// <summary>
        /// Receives the colour chosen in the fill editor, together with the target and plot
        /// definition key captured in Set.
        /// </summary>
        private void OnFillColorChanged(IColorPointer value, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            var command = new SetSeriesColorCommand(value, target, plotDefinitionKey);
            _commands.Bake(command).Execute();
        }

        private void OnLineDashStyleChanged(Line value, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            var command = new SetSeriesLineDashStyleCommand(value, target, plotDefinitionKey);
            _commands.Bake(command).Execute();
        }

        private void OnLineThicknessChanged(double value, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            var command = new SetSeriesLineThicknessCommand(value, target, plotDefinitionKey);
            _commands.Bake(command).Execute();
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
        
        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, 
            ModifierAuxiliaryKey auxiliaryKey, IStaticCustomizationTarget target, IColorSwatchSource colorSource)
        {
            // The selector is taken once here and captured by the subscription, so every package
            // is read through the same target selector.
            var selector = target.GetSelector();

            // Each lambda captures the target and plotDefinitionKey passed to this call, so edits
            // apply to that series.
            _fillSource = new ToolboxFillColorSelectorSource(x => OnFillColorChanged(x, target, plotDefinitionKey));
            FillColorProperty = ToolboxFillPropertyVM.Create(colorSource, _fillSource);

            LineThicknessProperty = ToolboxThicknessPropertyEditVM.Create(1, x => OnLineThicknessChanged(x, target, plotDefinitionKey));
            LineDashStyleProperty = new LineDashStylePropertyEditVM 
            {
                SetValueCommand = new RelayCommand<Line>(x => OnLineDashStyleChanged(x, target, plotDefinitionKey))
            };

            // The label toggle is given the same page object, plot definition and auxiliary keys
            // as this editor.
            ToggleLabelProperty = _viewModelFactory.Create<AuxiliaryLabelToggleVM>(x => x.Set(pageObjectKey, plotDefinitionKey, auxiliaryKey));

            // Each emitted package is handled with the keys and selector of this call. The token
            // is released through the composite below.
            var token = _resultInspector.ObservePackage(pageObjectKey).Subscribe(x => Handle(pageObjectKey, auxiliaryKey, x, selector));
            EnvironmentTrigger = new ChartObjectSelectionEmptyTrigger(target, _selectionPipeline);

            // Bundles the subscription, trigger, label toggle and fill editor so that the next Set
            // or Dispose releases them together.
            _subscription.Disposable = StableCompositeDisposable.Create(token, EnvironmentTrigger, ToggleLabelProperty, FillColorProperty);
        }
    }
}
