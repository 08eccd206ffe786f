/*
 * View model for editing a stacked 100% area plot definition. The constructor builds one editor
 * per setting and seeds each from the incoming definition. Each editor's SetValueCommand comes
 * from ChangeCommand with a lambda that turns the chosen value into a new definition through the
 * matching With method. UpdateValue later pushes values from a newer definition back into the same
 * editors, so the editors are built once and only refreshed afterwards.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    public sealed class Stacked100AreaPlotDefinitionVM : PlotDefinitionBaseVM<Core.Chart.Stacked100AreaPlotDefinition>
    {
        public Stacked100AreaPlotDefinitionVM(Core.Chart.Stacked100AreaPlotDefinition plotDefinition, Core.DocumentModel.PageObjectKey pageObjectKey, Core.Theming.IColorSwatchSource colorSource, Core.Theming.IColorSchemeResolver resolver, Core.DocumentManagers.IDefaultColorSchemeResolver defaultColorSchemeResolver, Core.Processes.IProjectPipeline projectPipeline, Services.IViewModelFactory viewModelFactory, Core.Behavior.IStatefulCommandHandlerContainer commands, Core.Processes.Selection.ISelectionPipeline selectionPipeline, Core.Processes.IResultInspector resultInspector, Boolean isChartObject)
            : base(plotDefinition, isChartObject)
        {
            // The color scheme selector also gets the pipeline and both scheme resolvers, so it
            // can resolve pointers as well as hold the chosen one.
            this.ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver) { SetValueCommand = this.ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v)), };
            this.MarkerKindProperty = new DefaultPropertyEditVM<MarkerKind>(new EnumPropertyEditVM<MarkerKind>(plotDefinition.MarkerKind)) { SetValueCommand = this.ChangeCommand<MarkerKind>((m, v) => m.WithMarkerKind(v)), };
            this.MarkerColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(colorSource, plotDefinition.MarkerColor)) { SetValueCommand = this.ChangeCommand<IColorPointer>((m, v) => m.WithMarkerColor(v)), };
            // The inner editor limits marker size to 1 to 100. A value outside that range can
            // still arrive through UpdateValue from the definition itself.
            this.MarkerSizeProperty = new DefaultPropertyEditVM<UInt32>(new UnsignedIntegerPropertyEditVM(plotDefinition.MarkerSize) { MinValue = 1u, MaxValue = 100u, }) { SetValueCommand = this.ChangeCommand<UInt32>((m, v) => m.WithMarkerSize(v)), };
            this.MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin) { SetValueCommand = this.ChangeCommand<Core.Modification.ModableValue<Elements.Primitives.Thickness>>((m, v) => m.WithMargin(v)), };
            // The legend section is tied to the plot key and the command container, not to any
            // value, so UpdateValue never touches it.
            this.GenerateLegendSection = new ExtraServices.GenerateChartLegendVM(plotDefinition.Key, commands);
            // The axis settings editor comes from the factory and is configured in the callback.
            // IsChartObject is read here, after the base constructor has stored it.
            this.ShowAxisSettingProperty = viewModelFactory.Create<ExtraServices.IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, this.IsChartObject));
            // The category axis editor is built with the Table settings type and the selection and
            // result services it needs for its own commands.
            this.CategoryAxisSettingsProperty = new ExtraServices.ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ExtraServices.ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }
        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        public GenerateChartLegendVM GenerateLegendSection { get; }
        public MarginPropertyEditVM MarginProperty { get; }
        public DefaultPropertyEditVM<IColorPointer> MarkerColorProperty { get; }
        public DefaultPropertyEditVM<MarkerKind> MarkerKindProperty { get; }
        public DefaultPropertyEditVM<UInt32> MarkerSizeProperty { get; }
        public ExtraServices.IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        /// <summary>
        /// Refreshes the five property editors and the value axis settings from the new definition.
        /// Each editor receives the matching member of value, in the same pairing the constructor
        /// used.
        /// </summary>
        public override void UpdateValue(Core.Chart.Stacked100AreaPlotDefinition value, PlotDefinitionObserverResult result)
        {
            this.ColorKeyProperty.UpdateValue(value.ColorKey);
            this.MarkerKindProperty.UpdateValue(value.MarkerKind);
            this.MarkerColorProperty.UpdateValue(value.MarkerColor);
            this.MarkerSizeProperty.UpdateValue(value.MarkerSize);
            this.MarginProperty.UpdateValue(value.Margin);
            // The axis settings editor exposes Update rather than UpdateValue and takes the whole
            // ValueAxisSettings object.
            this.ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }
    }
}
