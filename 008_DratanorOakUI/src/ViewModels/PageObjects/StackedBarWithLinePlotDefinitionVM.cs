using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// Properties of a <see cref="StackedBarWithLinePlotDefinition"/>.
    /// </summary>
    public sealed class StackedBarWithLinePlotDefinitionVM : PlotDefinitionBaseVM<StackedBarWithLinePlotDefinition>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="plotDefinition">The plot definition.</param>
        /// <param name="pageObjectKey">The container key.</param>
        /// <param name="colorSource">Color swatch source.</param>
        /// <param name="resolver">The scheme resolver.</param>
        /// <param name="defaultColorSchemeResolver">The default color scheme resolver.</param>
        /// <param name="projectPipeline">The project pipeline.</param>
        /// <param name="viewModelFactory">The view model factory.</param>
        /// <param name="commands">The command container.</param>
        /// <param name="selectionPipeline">The selection pipeline.</param>
        /// <param name="resultInspector">The result inspector.</param>
        /// <param name="isChartObject">Indicates if the object belongs to a chart.</param>
        public StackedBarWithLinePlotDefinitionVM(StackedBarWithLinePlotDefinition plotDefinition, PageObjectKey pageObjectKey,
                                          IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline,
                                          IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, bool isChartObject)
            : base(plotDefinition, isChartObject)
        {
            // As in the plain stacked bar panel, the scheme is kept as a pointer that the
            // resolvers turn into actual colours.
            ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver)
            {
                SetValueCommand = ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v)),
            };

            MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v)),
            };

            // The legend section has nothing to refresh, so UpdateValue leaves it out.
            GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

            // Set runs after the base constructor, so IsChartObject already holds the value passed
            // in.
            ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm =>
            {
                vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject);
            });

            {
                // This chart stores a single Size; the panel shows it as the bar width, limited to
                // 1 to 1000, stepping by 1 or 5.
                var property = new SizePropertyEditVM(plotDefinition.Size.Value)
                {
                    SmallChange = 1,
                    LargeChange = 5,
                    MinValue = 1,
                    MaxValue = 1000,
                };
                // The mode wrapper sends the number and its SizeSettingMode back together through
                // WithSize.
                WidthProperty = new SizePropertyModeEditVM(plotDefinition.Size, property)
                {
                    SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithSize(v)),
                };
            }

            // This editor has no setter command and isn't refreshed in UpdateValue; it makes its
            // own changes through the commands and keys passed in.
            CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey,
                ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        /// <summary>
        /// Gets the category axis settings.
        /// </summary>
        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        /// <summary>
        /// Gets the color key property.
        /// </summary>
        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        /// <summary>
        /// Gets the generate chart legend section.
        /// </summary>
        public GenerateChartLegendVM GenerateLegendSection { get; }

        /// <summary>
        /// Gets the margin property.
        /// </summary>
        public MarginPropertyEditVM MarginProperty { get; }

        /// <summary>
        /// Gets the display axis setting property.
        /// </summary>
        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        /// <summary>
        /// Gets the width property.
        /// </summary>
        public SizePropertyModeEditVM WidthProperty { get; }

        /// <inheritdoc />
        public override void UpdateValue(StackedBarWithLinePlotDefinition value, PlotDefinitionObserverResult result)
        {
            // Only editors that hold a copy of a value are refreshed here; an editor added to the
            // constructor needs a matching line.
            ColorKeyProperty.UpdateValue(value.ColorKey);
            MarginProperty.UpdateValue(value.Margin);
            WidthProperty.UpdateValue(value.Size);
            ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }
    }
}
