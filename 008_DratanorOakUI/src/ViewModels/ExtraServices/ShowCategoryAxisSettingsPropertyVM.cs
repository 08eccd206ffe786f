using System;
using System.Windows.Input;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    /// <summary>
    /// Property row of the plot editors that opens the category axis editor of the plot through the
    /// shared navigation command, as <see cref="PageObjects.ShowPlotDefinitionPropertyVM"/> does for
    /// the plot's style.
    /// </summary>
    public sealed class ShowCategoryAxisSettingsPropertyVM : ViewModelBase
    {
        public ShowCategoryAxisSettingsPropertyVM(ICategoryAxisSettings categoryAxisSettings, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey,
            ShowCategoryAxisSettingsType type, IColorSwatchSource colorSource, IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands,
            ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            if (categoryAxisSettings == null) throw new ArgumentNullException(nameof(categoryAxisSettings));
            if (projectPipeline == null) throw new ArgumentNullException(nameof(projectPipeline));
            if (commands == null) throw new ArgumentNullException(nameof(commands));
            if (selectionPipeline == null) throw new ArgumentNullException(nameof(selectionPipeline));
            if (resultInspector == null) throw new ArgumentNullException(nameof(resultInspector));

            // Chart and table plots alike: the editor finds the plot definition by its key, in a chart
            // or in a table's modifier.
            GoToAxis = Commands.NavigationCommands.ShowViewableFromFactory;
            // The editor is built when the command runs; it follows the plot definition from then on.
            CommandParameter = new UIOperationContentCreator(
                () => new CategoryAxisSettingsEditorVM(plotDefinitionKey, pageObjectKey, projectPipeline, commands, selectionPipeline, resultInspector),
                plotDefinitionKey.ToString() + "-EditCategoryAxis");
        }

        public UIOperationContentCreator CommandParameter { get; }

        public ICommand GoToAxis { get; }
    }

    /// <summary>
    /// The category axis editor of one plot: the editor of its kind of category axis (categories,
    /// values or dates), kept in step with the plot definition in the pipeline; an edit replaces the
    /// plot definition with one holding the edited axis. Closed when the page object is deselected
    /// or removed or the plot definition is removed.
    /// </summary>
    public sealed class CategoryAxisSettingsEditorVM : ViewModelBase, IViewableWithMetaData, IEnvironmentTriggerProvider, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly PlotDefinitionObserver _observer;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IResultInspector _resultInspector;

        private Events.EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
        private IPlotDefinitionWithCategoryAxis _plotDefinition;

        public CategoryAxisSettingsEditorVM(PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IProjectPipeline projectPipeline,
            IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            _plotDefinitionKey = plotDefinitionKey;
            _pageObjectKey = pageObjectKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            MetaData = new ManualMetaData("Edit category axis", AbstractIcons.AxisSplitterData);
            _observer = new PlotDefinitionObserver(projectPipeline, plotDefinitionKey, Handle);
            _observer.CallbackWithLastResult();
            EnvironmentTrigger = new CompositeEnvironmentTrigger(
                new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, selectionPipeline),
                new PageObjectRemovedEnvironmentTrigger(projectPipeline, pageObjectKey),
                new PlotDefinitionRemovedEnvironmentTrigger(projectPipeline, resultInspector, plotDefinitionKey));
        }

        public IPropertyEditVM<ICategoryAxisSettings> Content { get; private set; }

        public IEnvironmentTrigger EnvironmentTrigger { get; }

        public IUIMetaData MetaData { get; }

        public Events.IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        /// <summary>
        /// An empty result, or a plot without a category axis, leaves the editor as it is. A new axis
        /// of the same kind goes into the shown editor; another kind needs another editor.
        /// </summary>
        private void Handle(Maybe<PlotDefinitionObserverResult> result)
        {
            if (!result.HasValue || !(result.Value.PlotDefinition is IPlotDefinitionWithCategoryAxis plotDefinition))
            {
                return;
            }

            var previous = _plotDefinition;
            _plotDefinition = plotDefinition;

            if (Content != null && previous.CategoryAxis.GetType() == plotDefinition.CategoryAxis.GetType())
            {
                Content.UpdateValue(plotDefinition.CategoryAxis);
                return;
            }

            Content = CreateContent(plotDefinition.CategoryAxis);
            Content.SetValueCommand = new RelayCommand<ICategoryAxisSettings>(OnSetValue);
            OnPropertyChanged(nameof(Content));
        }

        private IPropertyEditVM<ICategoryAxisSettings> CreateContent(ICategoryAxisSettings categoryAxis)
        {
            return categoryAxis switch
            {
                CategoryAxisSettings x => new CategoryAxisPropertyEditVM(x),
                ValueCategoryAxisSettings x => new ValueCategoryAxisPropertyEditVM(x, _plotDefinitionKey, _resultInspector),
                DateCategoryAxisSettings x => new DateCategoryAxisPropertyEditVM(x, _plotDefinitionKey, _resultInspector),
                _ => throw new NotSupportedException(categoryAxis.GetType().Name)
            };
        }

        /// <summary>
        /// The edited axis is shown at once, so a second edit builds on the first before the
        /// pipeline's result comes back.
        /// </summary>
        private void OnSetValue(ICategoryAxisSettings categoryAxis)
        {
            _plotDefinition = _plotDefinition.WithCategoryAxis(categoryAxis);
            Content.UpdateValue(categoryAxis);
            _commands.Bake(new ChangePlotDefinitionCommand(_pageObjectKey, _plotDefinition)).Execute();
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true)) { return; }
            _observer.Dispose();
            EnvironmentTrigger.Dispose();
        }
    }
}
