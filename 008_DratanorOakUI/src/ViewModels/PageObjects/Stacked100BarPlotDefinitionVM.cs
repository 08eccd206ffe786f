/*
 * View model for editing a stacked 100% bar plot definition. It follows the same pattern as the
 * area plot view model: one editor per setting, each seeded from the definition, with a command
 * that rebuilds the definition through a With method. Label placement differs because it is not a
 * plain member. It is written as style customizations by LabelPlacementChanged and read back in
 * UpdateValue from the series label annotations in the page object result. The label placement
 * editor therefore depends on a modifiable result being available, while every other editor reads
 * the definition directly.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.UI.WpfControls;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    public sealed class Stacked100BarPlotDefinitionVM : PlotDefinitionBaseVM<Core.Chart.Stacked100BarPlotDefinition>
    {
        public Stacked100BarPlotDefinitionVM(Core.Chart.Stacked100BarPlotDefinition plotDefinition, Core.DocumentModel.PageObjectKey pageObjectKey, Core.Theming.IColorSwatchSource colorSource, Core.Theming.IColorSchemeResolver resolver, Core.DocumentManagers.IDefaultColorSchemeResolver defaultColorSchemeResolver, Core.Processes.IProjectPipeline projectPipeline, Services.IViewModelFactory viewModelFactory, Core.Behavior.IStatefulCommandHandlerContainer commands, Core.Processes.Selection.ISelectionPipeline selectionPipeline, Core.Processes.IResultInspector resultInspector, Boolean isChartObject)
            : base(plotDefinition, isChartObject)
        {
            this.ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver) { SetValueCommand = this.ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v)), };
            this.BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor)) { SetValueCommand = this.ChangeCommand<IColorPointer>((m, v) => m.WithBorderColor(v)), };
            // Border thickness moves in steps of 0.1, or 1.0 for a large step, within 0 to 10.
            this.BorderThicknessProperty = new DefaultPropertyEditVM<Double>(new NumberPropertyEditVM(plotDefinition.BorderThickness) { SmallChange = 0.1, LargeChange = 1.0, MinValue = 0.0, MaxValue = 10.0, }) { SetValueCommand = this.ChangeCommand<Double>((m, v) => m.WithBorderThickness(v)), };
            // The editor always starts at LabelPlacementNone, whatever the definition holds,
            // because the real placement is only known from annotations in a later UpdateValue. It
            // offers four choices. Its command routes through LabelPlacementChanged instead of a
            // single With call.
            this.LabelPlacementProperty = new LabelPlacementPropertyEditVM(LabelPlacementNone.Instance, new ILabelPlacement[] { LabelPlacementNone.Instance, LabelPlacementInside.Base, LabelPlacementInside.Center, LabelPlacementInside.End }) { SetValueCommand = this.ChangeCommand<ILabelPlacement>(this.LabelPlacementChanged), };
            // The mode editor wraps a size editor seeded with Height.Value, limited to 1 to 1000
            // with steps of 1 and 5. The command writes the whole ModableValue, so the value and
            // its SizeSettingMode change together.
            this.HeightProperty = new SizePropertyModeEditVM(plotDefinition.Height, new SizePropertyEditVM(plotDefinition.Height.Value) { SmallChange = 1d, LargeChange = 5d, MinValue = 1d, MaxValue = 1000d, }) { SetValueCommand = this.ChangeCommand<Core.Modification.ModableValue<Double, SizeSettingMode>>((m, v) => m.WithHeight(v)), };
            this.MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin) { SetValueCommand = this.ChangeCommand<Core.Modification.ModableValue<Elements.Primitives.Thickness>>((m, v) => m.WithMargin(v)), };
            this.GenerateLegendSection = new ExtraServices.GenerateChartLegendVM(plotDefinition.Key, commands);
            this.ShowAxisSettingProperty = viewModelFactory.Create<ExtraServices.IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, this.IsChartObject));
            // As in the area plot, the category axis editor uses the Table settings type.
            this.CategoryAxisSettingsProperty = new ExtraServices.ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ExtraServices.ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }
        public DefaultPropertyEditVM<Double> BorderThicknessProperty { get; }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }
        public GenerateChartLegendVM GenerateLegendSection { get; }
        public SizePropertyModeEditVM HeightProperty { get; }
        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }
        public MarginPropertyEditVM MarginProperty { get; }
        public ExtraServices.IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        /// <summary>
        /// Label placement is stored as style customizations aimed at the series (segment) labels, not
        /// as a plain property. Two customizations are pushed. One sets the placement. The other
        /// sets visibility, which is false only for LabelPlacementNone. This is how choosing "none"
        /// hides the labels.
        /// </summary>
        private Core.Chart.Stacked100BarPlotDefinition LabelPlacementChanged(Core.Chart.Stacked100BarPlotDefinition pd, ILabelPlacement value)
        {
            // Order matters here. The second step reads pd.Style from the definition returned by
            // the first, so the visibility push builds on the style that already carries the new
            // placement. Reading the original style would drop the placement change.
            pd = new Core.Modification.Styling.StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), value).Pipe(pd.Style.LabelPlacement.Push).Pipe(pd.Style.WithLabelPlacement).Pipe(pd.WithStyle);
            // Both customizations target only SeriesLabelType.Default labels. Choosing Center
            // pushes visibility true, and choosing None pushes false.
            pd = new Core.Modification.Styling.StaticCustomization<Boolean>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), !(value is LabelPlacementNone)).Pipe(pd.Style.Visibility.Push).Pipe(pd.Style.WithVisibility).Pipe(pd.WithStyle);
            // The returned definition carries both pushed customizations. ChangeCommand uses it as
            // the new definition.
            return pd;
        }

        public override void UpdateValue(Core.Chart.Stacked100BarPlotDefinition value, PlotDefinitionObserverResult result)
        {
            // Label placement can only be read from a modifiable result. If the cast yields null,
            // the label placement editor keeps whatever it showed before.
            var r = result.PageObjectResult as IModifiablePageObjectResult;
            if (r is not null)
            {
                // Collects every SeriesLabelAnnotation that belongs to this plot, using
                // result.PlotDefinition.Key. Distinct collapses repeats, so four labels all at
                // Center give one candidate before MaybeExclusive is applied.
                var labelPlacement = r.Package.FindBySelector(new AllSelector(new AnnotationTypeSelector<SeriesLabelAnnotation>(), new PartOfPlotSelector(result.PlotDefinition.Key)))
                .Select(_ => _.Current.Annotation)
                .OfType<Core.SyntaxStructure.Annotations.SeriesLabelAnnotation>()
                .Select(_ => _.LabelPlacement)
                .Distinct()
                .MaybeExclusive();

                // With no value, for example when labels have mixed placements or there are none,
                // the editor is left unchanged rather than reset.
                if (labelPlacement.HasValue)
                {
                    this.LabelPlacementProperty.UpdateValue(labelPlacement.Value);
                }
            }

            // The remaining editors are refreshed from the definition itself, whether or not the
            // result was modifiable.
            this.ColorKeyProperty.UpdateValue(value.ColorKey);
            this.BorderColorProperty.UpdateValue(value.BorderColor);
            this.BorderThicknessProperty.UpdateValue(value.BorderThickness);
            // HeightProperty receives the full ModableValue, so both the size and its mode are
            // refreshed.
            this.HeightProperty.UpdateValue(value.Height);
            this.MarginProperty.UpdateValue(value.Margin);
            // The axis settings editor exposes Update rather than UpdateValue and takes the whole
            // ValueAxisSettings object.
            this.ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }
    }
}
