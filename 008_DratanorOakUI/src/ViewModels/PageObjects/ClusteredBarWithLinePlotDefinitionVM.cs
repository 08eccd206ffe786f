/*
 * Builds the property panel for a clustered bar-with-line plot definition, with editors for colour
 * scheme, margin, legend, value axis, size and category axis. The constructor seeds each editor
 * from the incoming definition. Editors that have a SetValueCommand write edits through the base
 * ChangeCommand, which maps the current definition and the new value to the matching With method.
 * UpdateValue refreshes the colour, margin, size and value axis editors from a newer definition.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// Specialises the generic plot base for ClusteredBarWithLinePlotDefinition, so UpdateValue
    /// receives that concrete type.
    /// </summary>
    public sealed class ClusteredBarWithLinePlotDefinitionVM : PlotDefinitionBaseVM<ClusteredBarWithLinePlotDefinition>
    {
        /// <summary>
        /// isChartObject goes to the base and is read back as IsChartObject when the value axis
        /// editor is configured.
        /// </summary>
        public ClusteredBarWithLinePlotDefinitionVM(ClusteredBarWithLinePlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, bool isChartObject)
            : base(plotDefinition, isChartObject)
        {
            // The colour scheme editor is seeded from ColorKey; a chosen scheme is written back
            // through WithColorKey.
            this.ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver)
            {
                SetValueCommand = this.ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v))
            };

            // Thickness is written fully qualified here because this file does not import
            // Dratanor.Elements.Primitives.
            this.MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand = this.ChangeCommand<ModableValue<Dratanor.Elements.Primitives.Thickness>>((m, v) => m.WithMargin(v))
            };

            // The legend section is keyed by the plot's Key and acts through the shared command
            // container rather than a SetValueCommand.
            this.GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

            // Configured in the Set callback with the page object key, the plot key, the value
            // axis settings and the base's IsChartObject.
            this.ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject));

            // WidthProperty edits the definition's Size field. It is bounded from 1 to 1000, with
            // a small step of 1 and a large step of 5, and no mode list is passed.
            this.WidthProperty = new SizePropertyModeEditVM(plotDefinition.Size, new SizePropertyEditVM(plotDefinition.Size.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                // The size value and its mode are written together as one ModableValue through
                // WithSize.
                SetValueCommand = this.ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithSize(v))
            };

            // The category axis editor uses the Table settings type, like the plain clustered bar
            // panel.
            this.CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        public GenerateChartLegendVM GenerateLegendSection { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Pushes a newer definition into the editors built in the constructor; the width editor is
        /// refreshed from Size, the field it was seeded from.
        /// </summary>
        public override void UpdateValue(ClusteredBarWithLinePlotDefinition value, PlotDefinitionObserverResult result)
        {
            this.ColorKeyProperty.UpdateValue(value.ColorKey);
            this.MarginProperty.UpdateValue(value.Margin);
            this.WidthProperty.UpdateValue(value.Size);
            // The value axis editor is refreshed through its own Update method rather than
            // UpdateValue.
            this.ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }
    }
}
