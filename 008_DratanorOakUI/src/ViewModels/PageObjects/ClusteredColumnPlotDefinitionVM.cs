/*
 * Builds the property editors for a clustered column plot definition and keeps them in step with
 * it. The constructor creates one editor per setting and seeds it from the incoming definition.
 * Each editor gets a SetValueCommand, made by ChangeCommand from a lambda that takes the
 * definition m and the new value v and returns m.WithX(v). UpdateValue later pushes a newer
 * definition's values into the same editors instead of building new ones. Shared services such as
 * the swatch source, project pipeline and command container are handed to several editors.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    public sealed class ClusteredColumnPlotDefinitionVM : PlotDefinitionBaseVM<ClusteredColumnPlotDefinition>
    {
        /// <summary>
        /// pageObjectKey and plotDefinition.Key together identify the plot for the axis, auxiliary
        /// and category-axis editors; isChartObject goes to the base and is read back below through
        /// IsChartObject.
        /// </summary>
        public ClusteredColumnPlotDefinitionVM(ClusteredColumnPlotDefinition plotDefinition,
            PageObjectKey pageObjectKey,
            IColorSwatchSource colorSource, IColorSchemeResolver resolver,
            IDefaultColorSchemeResolver defaultColorSchemeResolver,
            IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory,
            IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline,
            IResultInspector resultInspector,
            bool isChartObject) : base(plotDefinition, isChartObject)
        {
            // Unlike the plain editors, the scheme selector is given the project pipeline and both
            // scheme resolvers as well as the swatch source; a chosen scheme becomes WithColorKey
            // on the definition.
            ColorKeyProperty = new ModableColorSchemeSelectorVM(
                plotDefinition.ColorKey, projectPipeline, colorSource, resolver,
                defaultColorSchemeResolver)
            {
                SetValueCommand = ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v))
            };

            BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(
                new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor))
            {
                SetValueCommand = ChangeCommand<IColorPointer>((p, v) => p.WithBorderColor(v))
            };

            // Thickness is limited to 0 through 10, with small steps of 0.1 and large steps of 1,
            // so 2.5 reaches 3.5 after ten small steps or one large step.
            BorderThicknessProperty = new DefaultPropertyEditVM<double>(
                new NumberPropertyEditVM(plotDefinition.BorderThickness)
                {
                    SmallChange = 0.1,
                    LargeChange = 1,
                    MinValue = 0,
                    MaxValue = 10
                })
            {
                SetValueCommand = ChangeCommand<double>((m, v) => m.WithBorderThickness(v))
            };

            // Only these five placements are offered: none, the three inside positions (base,
            // center, end) and outside.
            var allowed = new ILabelPlacement[]
            {
                LabelPlacementNone.Instance,
                LabelPlacementInside.Base,
                LabelPlacementInside.Center,
                LabelPlacementInside.End,
                LabelPlacementOutside.Instance,
            };

            LabelPlacementProperty = new LabelPlacementPropertyEditVM(plotDefinition.LabelSettings.Label, allowed)
            {
                SetValueCommand = ChangeCommand<ILabelPlacement>((m, v) => m.WithLabelPlacement(v))
            };

            // Gap is edited together with its mode, and the mode list limits the choice to the
            // automatic gap or a gap relative to the bar width (in percent), the two the clustered
            // renderer reads. The editor starts from the current Gap value and allows 0 to 1000 in
            // steps of 1 or 5.
            GapProperty = new SizePropertyModeEditVM(plotDefinition.Gap, new SizePropertyEditVM(plotDefinition.Gap.Value)
                {
                    SmallChange = 1,
                    LargeChange = 5,
                    MinValue = 0,
                    MaxValue = 1000
                }, new[] {SizeSettingMode.Automatic, SizeSettingMode.Relative})
                {
                    SetValueCommand = this.ChangeCommand<Dratanor.Oak.Core.Modification.ModableValue<double, SizeSettingMode>>(
                        (m, v) =>m.WithGap(v))
                };

            // Unlike Gap, the empty mode list leaves no mode to choose, and the minimum is 1
            // rather than 0.
            WidthProperty = new SizePropertyModeEditVM(plotDefinition.Width, new SizePropertyEditVM(plotDefinition.Width.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            }, Array.Empty<SizeSettingMode>())
            {
                SetValueCommand = this.ChangeCommand<Dratanor.Oak.Core.Modification.ModableValue<double, SizeSettingMode>>(
                    (m, v) => m.WithWidth(v))
            };

            MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand =
                    this.ChangeCommand<Dratanor.Oak.Core.Modification.ModableValue<Dratanor.Elements.Primitives.Thickness>>(
                        (m, v) => m.WithMargin(v))
            };

            this.GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

            // The factory builds the value-axis editor, and the configure lambda hands it the
            // page-object key, plot key, current value-axis settings and IsChartObject through
            // Set; it is refreshed later with Update rather than UpdateValue.
            this.ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm =>
                vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, this.IsChartObject));

            // One template of each clustered auxiliary kind, value jump and CAGR, built with empty
            // keys for itself, both dimensions and both series; AuxiliariesVM receives them apart
            // from the definition's own Auxiliaries list.
            var auxiliary = new IModifierAuxiliary[]
            {
                ClusteredValueJumpModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty,
                    StructureDimensionKey.Empty, SeriesKey.Empty, SeriesKey.Empty),
                ClusteredCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty,
                    StructureDimensionKey.Empty, SeriesKey.Empty, SeriesKey.Empty)
            };
            
            AuxiliariesProperty = new AuxiliariesVM(plotDefinition.Key, pageObjectKey, auxiliary, resultInspector){
                SetValueCommand = ChangeCommand<ImmutableArray<IModifierAuxiliary>>((m, v) => m.WithAuxiliaries(v))
            };

            // The category-axis editor is created with the Table type and also receives the
            // selection pipeline and result inspector.
            CategoryAxisSettingsProperty =
                new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key,
                    pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands,
                    selectionPipeline, resultInspector);
        }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        public AuxiliariesVM AuxiliariesProperty { get; }

        public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }

        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        public SizePropertyModeEditVM GapProperty { get; }

        public GenerateChartLegendVM GenerateLegendSection { get; }

        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

        /// <summary>
        /// Refreshes the existing editors in place from the new definition; the legend section and
        /// the category-axis editor are not touched here and keep what the constructor gave them.
        /// </summary>
        public override void UpdateValue(ClusteredColumnPlotDefinition value, PlotDefinitionObserverResult? result)
        {
            ColorKeyProperty.UpdateValue(value.ColorKey);
            BorderColorProperty.UpdateValue(value.BorderColor);
            BorderThicknessProperty.UpdateValue(value.BorderThickness);
            LabelPlacementProperty.UpdateValue(value.LabelSettings.Label);
            WidthProperty.UpdateValue(value.Width);
            MarginProperty.UpdateValue(value.Margin);
            AuxiliariesProperty.UpdateValue(value.Auxiliaries); 
            ShowAxisSettingProperty.Update(value.ValueAxisSettings);
            GapProperty.UpdateValue(value.Gap);
        }
    }
}
