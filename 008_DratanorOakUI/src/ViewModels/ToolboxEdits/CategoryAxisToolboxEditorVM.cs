/*
 * Backs the toolbox editor for a chart's category axis. The constructor creates the toggle and
 * date-range child editors. Set points them all at one page object and plot definition, builds the
 * line colour and thickness editors, and subscribes HandleChange to the page object's syntax
 * package stream. HandleChange reads the category axis annotation from each package to refresh the
 * line editors and to decide whether the date controls and the gridlines button apply. Colour and
 * thickness edits are sent back as commands against a category axis target, and they are ignored
 * until Set has stored a plot definition key.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Dratanor.Elements.Primitives;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed class CategoryAxisToolboxEditorVM 
        : ViewModelBase, IInjectableViewModel, IViewable, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IResultInspector _resultInspector;
        private readonly SerialDisposable _subscription = new SerialDisposable();
        /// <summary>
        /// Set from HandleChange. It is true only for a date configuration whose granularity is not
        /// the legacy kind.
        /// </summary>
        private bool _isDateAxis;
        private ToolboxFillColorSelectorSource _lineColorSource;
        /// <summary>
        /// Null until Set runs. The edit handlers check it so that edits arriving before then are
        /// ignored.
        /// </summary>
        private PlotDefinitionKey? _plotDefinitionKey;
        private bool _showGridlinesButton;

        public CategoryAxisToolboxEditorVM(IResultInspector resultInspector, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands)
        {
            _resultInspector = resultInspector;
            _commands = commands;
            // These children are created once per editor. Each Set call reconfigures the same
            // instances rather than replacing them.
            AxisTitleProperty = viewModelFactory.Create<CategoryAxisTitleToggleVM>();
            CategoryLabelsProperty = viewModelFactory.Create<CategoryAxisLabelsToggleVM>();
            TickmarksProperty = viewModelFactory.Create<CategoryAxisTickmarkToggleVM>();
            GridlinesProperty = viewModelFactory.Create<AxisGridLinesToggleVM>();
            DaysToggleProperty = viewModelFactory.Create<DateCategoryAxisDaysToggleVM>();
            MonthsToggleProperty = viewModelFactory.Create<DateCategoryAxisMonthsToggleVM>();
            YearsToggleProperty = viewModelFactory.Create<DateCategoryAxisYearsToggleVM>();
            DatePickerPopUp = viewModelFactory.Create<DateCategoryAxisRangePickerVM>();
        }

        public CategoryAxisTitleToggleVM AxisTitleProperty { get; private set; }

        public CategoryAxisLabelsToggleVM CategoryLabelsProperty { get; private set; }

        public DateCategoryAxisRangePickerVM DatePickerPopUp { get; private set; }

        public DateCategoryAxisDaysToggleVM DaysToggleProperty { get; private set; }

        public AxisGridLinesToggleVM GridlinesProperty { get; private set; }

        public bool IsDateAxis
        {
            get { return _isDateAxis; }
            set
            {
                SetAndNotifyPropertyChanged(ref _isDateAxis, value);
            }
        }

        public ToolboxFillPropertyVM LineColorProperty { get; private set; }

        public ToolboxThicknessPropertyEditVM LineThicknessProperty { get; private set; }

        public DateCategoryAxisMonthsToggleVM MonthsToggleProperty { get; private set; }

        public bool ShowGridlinesButton
        {
            get { return _showGridlinesButton; }
            set { SetAndNotifyPropertyChanged(ref _showGridlinesButton, value); }
        }

        public CategoryAxisTickmarkToggleVM TickmarksProperty { get; private set; }

        public DateCategoryAxisYearsToggleVM YearsToggleProperty { get; private set; }
        
        /// <summary>
        /// A null package changes nothing, so both flags keep their previous values.
        /// </summary>
        private void HandleChange(ISyntaxPackageResult package)
        {
            if (package == null)
            {
                return;
            }

            // Matches nodes by annotation type. The same selector feeds both the line editors and
            // the axis lookup below.
            var categoryAxisSelector = new AnnotationTypeSelector<CategoryAxisAnnotation>();

            _lineColorSource?.UpdateFromSource(package, categoryAxisSelector);
            LineThicknessProperty?.UpdateFromSource<LineThicknessProperty>(package, categoryAxisSelector);

            // SingleOrDefault yields null when no category axis exists and throws if the package
            // holds more than one.
            var node = package.FindBySelector(categoryAxisSelector).SingleOrDefault();
            if (node != null)
            {
                var categoryAxisAnnotation = node.Current.Annotation as CategoryAxisAnnotation;
                if (categoryAxisAnnotation != null)
                {
                    var configuration = categoryAxisAnnotation.CategoryAxisConfiguration as DateCategoryAxisConfiguration;
                    // The is operator binds tighter than ==, so this reads as "not legacy". For
                    // example, a date configuration with legacy granularity gives false, and so
                    // does any configuration that is not a date configuration.
                    IsDateAxis = configuration != null && configuration.Granularity is LegacyDateCategoryAxisGranularity == false;

                    var gridlineSelector = new AnnotationTypeSelector<GridlineAnnotation>();
                    var nodes = package.FindBySelector(gridlineSelector);
                    // The direction is the first distinct direction among the category axis
                    // annotations. For example, an axis at Position.Left maps to Vertical, so the
                    // button shows only if some gridline annotation is vertical.
                    var direction = package.FindBySelector(categoryAxisSelector).Select(x => x.Current.Annotation).OfType<CategoryAxisAnnotation>().Select(x => ChartDirectionFromAxis(x)).Distinct().FirstOrDefault();

                    // A node whose annotation is not a GridlineAnnotation yields null here and
                    // never matches.
                    ShowGridlinesButton = nodes.Any(o => (o.Current.Annotation as GridlineAnnotation)?.ChartDirection == direction);
                    return;
                }
            }
            
            // Reached when there is no category axis node or its annotation is not a
            // CategoryAxisAnnotation. In either case both controls are hidden.
            IsDateAxis = false;
            ShowGridlinesButton = false;
        }

        /// <summary>
        /// Only bottom and top positions count as horizontal; every other position maps to vertical.
        /// </summary>
        private static ChartDirection ChartDirectionFromAxis(CategoryAxisAnnotation categoryAxisAnnotation)
        {
            return categoryAxisAnnotation.Position == Position.Bottom
                || categoryAxisAnnotation.Position == Position.Top
                    ? ChartDirection.Horizontal
                    : ChartDirection.Vertical;
        }

        /// <summary>
        /// Builds a fresh category axis target for each edit and takes the plot key from the last
        /// Set.
        /// </summary>
        private void OnLineColorChanged(IColorPointer value)
        {
            if (_plotDefinitionKey == null)
            {
                return;
            }
            var command = new SetStaticLineColorCommand(value, new CategoryAxisCustomizationTarget(), _plotDefinitionKey.Value);
            _commands.Bake(command).Execute();
        }

        /// <summary>
        /// Uses the same guard as the colour handler, then sends the thickness value to a new
        /// category axis target.
        /// </summary>
        private void OnLineThicknessChanged(double value)
        {
            if (_plotDefinitionKey == null)
            {
                return;
            }

            var command = new SetSeriesLineThicknessCommand(value, new CategoryAxisCustomizationTarget(), _plotDefinitionKey.Value);
            _commands.Bake(command).Execute();
        }

        public void Dispose()
        {
            // First releases the package subscription and line colour editor from the last Set,
            // then the children created in the constructor.
            _subscription.Dispose();
            AxisTitleProperty.Dispose();
            CategoryLabelsProperty.Dispose();
            TickmarksProperty.Dispose();
            GridlinesProperty.Dispose();
            DatePickerPopUp.Dispose();
            DaysToggleProperty.Dispose();
            MonthsToggleProperty.Dispose();
            YearsToggleProperty.Dispose();
        }

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IColorSwatchSource colorSource, IStaticCustomizationTarget target)
        {
            // Replaces any key from an earlier Set, so later colour and thickness edits go to this
            // plot definition.
            _plotDefinitionKey = plotDefinitionKey;

            _lineColorSource = new ToolboxFillColorSelectorSource(OnLineColorChanged);
            LineColorProperty = ToolboxFillPropertyVM.Create(colorSource, _lineColorSource);

            // Thickness edits call OnLineThicknessChanged, which reads the stored key rather than
            // one captured here.
            LineThicknessProperty = ToolboxThicknessPropertyEditVM.Create(1, OnLineThicknessChanged);

            AxisTitleProperty.Set(pageObjectKey, plotDefinitionKey);
            CategoryLabelsProperty.Set(pageObjectKey, plotDefinitionKey);
            TickmarksProperty.Set(pageObjectKey, plotDefinitionKey);
            // The gridlines toggle also needs the customization target and is told that this is a
            // category axis.
            GridlinesProperty.Set(pageObjectKey, plotDefinitionKey, target, AxisGridLinesToggleVM.AxisType.Category);
            DaysToggleProperty.Set(pageObjectKey, plotDefinitionKey);
            MonthsToggleProperty.Set(pageObjectKey, plotDefinitionKey);
            YearsToggleProperty.Set(pageObjectKey, plotDefinitionKey);
            DatePickerPopUp.Set(pageObjectKey, plotDefinitionKey);

            // HandleChange receives every emitted package and ignores null ones.
            var token = _resultInspector.ObservePackage(pageObjectKey).Subscribe(HandleChange);

            // The constructor-created children are kept out of this composite and are disposed
            // with the editor, so a second Set leaves them in use.
            _subscription.Disposable = StableCompositeDisposable.Create(
                token,
                LineColorProperty);
        }
    }
}
