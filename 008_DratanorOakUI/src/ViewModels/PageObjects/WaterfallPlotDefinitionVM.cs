/*
 * Connects a waterfall plot definition to the property editors shown for it. The constructor
 * builds one editor per setting and gives each a change command whose lambda returns a new
 * definition with only that setting replaced through a With method. Series and total label
 * placement are not stored as plain fields; their change handlers push placement and visibility
 * customizations onto the definition's style. UpdateValue refreshes the editors from a newer
 * definition. When the page object result is modifiable, it also reads the current series label
 * placement back from annotations in the result package.
 */
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    public sealed class WaterfallPlotDefinitionVM : PlotDefinitionBaseVM<WaterfallPlotDefinition>
    {
        public WaterfallPlotDefinitionVM(WaterfallPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, bool isChartObject) : base(plotDefinition, isChartObject)
        {
            // The color scheme editor is seeded from the definition's ColorKey, and setting it
            // replaces ColorKey.
            this.ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver) { SetValueCommand = ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v)) };
            
            this.BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor)) { SetValueCommand = ChangeCommand<IColorPointer>((p, v) => p.WithBorderColor(v)) };

            // Thickness is limited to 0 through 10, stepping 0.1 for a small change and 1 for a
            // large one.
            this.BorderThicknessProperty = new DefaultPropertyEditVM<double>(new NumberPropertyEditVM(plotDefinition.BorderThickness) { SmallChange = 0.1, LargeChange = 1, MinValue = 0, MaxValue = 10 }) { SetValueCommand = ChangeCommand<double>((m, v) => m.WithBorderThickness(v)) };

            // Series label choices are none, or inside the bar at its base, center or end, offered
            // in this order.
            var values = new ILabelPlacement[]
            {
                LabelPlacementNone.Instance,
                LabelPlacementInside.Base,
                LabelPlacementInside.Center,
                LabelPlacementInside.End,
            };
            // Starts at none instead of reading the definition; UpdateValue later sets the real
            // placement from label annotations.
            this.LabelPlacementProperty = new LabelPlacementPropertyEditVM(LabelPlacementNone.Instance, values) { SetValueCommand = ChangeCommand<ILabelPlacement>(LabelPlacementChanged) };

            // Total labels can only be hidden or placed outside.
            var totalsValues = new ILabelPlacement[]
            {
                    LabelPlacementNone.Instance,
                    LabelPlacementOutside.Instance
            };
            // This editor's displayed value comes only from this initializer, because UpdateValue
            // does not refresh it.
            this.TotalsLabelPlacementProperty = new LabelPlacementPropertyEditVM("Total label placement", LabelPlacementNone.Instance, totalsValues) { SetValueCommand = ChangeCommand<ILabelPlacement>(TotalLabelChanged) };

            // Direction is a modable value with automatic and manual modes; the enum editor is
            // seeded from the current Value.
            this.WaterfallDirectionProperty = new PropertyModeEditVM<ChartFlowDirection>(plotDefinition.WaterfallDirection, new EnumPropertyEditVM<ChartFlowDirection>(plotDefinition.WaterfallDirection.Value), SettingMode.Automatic, SettingMode.Manual) { SetValueCommand = ChangeCommand<ModableValue<ChartFlowDirection>>((m, v) => m.WithChartFlowDirection(v)) };

            // The checkbox is checked when any ConnectorModifierAuxiliary exists. Turning it on
            // adds a connector auxiliary with a new unique key. Turning it off removes every
            // connector auxiliary present.
            this.ShowConnectorsAuxiliaryProperty = new DefaultPropertyEditVM<bool>(new BoolPropertyEditVM(plotDefinition.Auxiliaries.Any(x => x is ConnectorModifierAuxiliary))) { SetValueCommand = ChangeCommand<bool>((m, v) => { var auxiliaries = m.Auxiliaries; if(v) auxiliaries = auxiliaries.Add(new ConnectorModifierAuxiliary(ModifierAuxiliaryKey.CreateUnique())); else auxiliaries = auxiliaries.RemoveRange(auxiliaries.OfType<ConnectorModifierAuxiliary>()); return m.WithAuxiliaries(auxiliaries); }) };

            // Width keeps its size setting mode, ranges from 1 to 1000, and steps by 1 for a small
            // change and 5 for a large one.
            this.WidthProperty = new SizePropertyModeEditVM(plotDefinition.Width, new SizePropertyEditVM(plotDefinition.Width.Value) { SmallChange = 1, LargeChange = 5, MinValue = 1, MaxValue = 1000 }) { SetValueCommand = ChangeCommand((WaterfallPlotDefinition m, ModableValue<double, SizeSettingMode> v) => m.WithWidth(v)) };

            this.MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand = ChangeCommand((WaterfallPlotDefinition m, ModableValue<Thickness> v) => m.WithMargin(v))
            };

            // The axis settings editor comes from the factory and is configured through Set with
            // the page object, plot key, value axis settings and chart-object flag.
            this.ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, this.IsChartObject));
            this.GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);
            // Category axis settings use the Table presentation and share the command container
            // used by the legend section.
            this.CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        /// <summary>
        /// Pushes two customizations that target waterfall series labels: the chosen placement, and
        /// visibility. For example, Inside.Center pushes Center and visibility true, while none
        /// pushes none and visibility false.
        /// </summary>
        private WaterfallPlotDefinition LabelPlacementChanged(WaterfallPlotDefinition pd, ILabelPlacement value) {
            pd = pd.WithStyle(pd.Style.WithLabelPlacement(pd.Style.LabelPlacement.Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Create(PlotKind.Waterfall), value))));
            return pd.WithStyle(pd.Style.WithVisibility(pd.Style.Visibility.Push(new StaticCustomization<bool>(SeriesLabelsWithPlotKindCustomizationTarget.Create(PlotKind.Waterfall), !(value is LabelPlacementNone)))));
        }

        /// <summary>
        /// Follows the same placement-then-visibility pattern as LabelPlacementChanged, but targets
        /// every total label.
        /// </summary>
        private WaterfallPlotDefinition TotalLabelChanged(WaterfallPlotDefinition pd, ILabelPlacement value) {
            pd = pd.WithStyle(pd.Style.WithLabelPlacement(pd.Style.LabelPlacement.Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), value))));

            // Visibility follows the choice: none pushes false, and outside pushes true.
            if(value is LabelPlacementNone)
                pd = pd.WithStyle(pd.Style.WithVisibility(pd.Style.Visibility.Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), false))));
            else
                pd = pd.WithStyle(pd.Style.WithVisibility(pd.Style.Visibility.Push(new StaticCustomization<bool>(new AllTotalLabelsCustomizationTarget(), true))));
            return pd;
        }

        /// <summary>
        /// The result argument is consulted only for label placement, and every other editor is
        /// refreshed from the definition passed in.
        /// </summary>
        public override void UpdateValue(WaterfallPlotDefinition value, PlotDefinitionObserverResult result)
        {
            if (result.PageObjectResult is IModifiablePageObjectResult modifiablePageObjectResult)
            {
                // Collects the placement of every series label annotation that belongs to this
                // plot, removes duplicates and reduces them with MaybeExclusive. The editor
                // changes only when that yields a value; otherwise it keeps its previous
                // selection.
                Maybe<ILabelPlacement?> values = modifiablePageObjectResult.Package.FindBySelector(new AllSelector(new AnnotationTypeSelector<SeriesLabelAnnotation>(), new PartOfPlotSelector(result.PlotDefinition.Key))).Select(x => x.Current.Annotation).OfType<SeriesLabelAnnotation>().Select(x => x.LabelPlacement).Distinct().MaybeExclusive();
                if (values.HasValue)
                    this.LabelPlacementProperty.UpdateValue(values.Value!);
            }
            this.ColorKeyProperty.UpdateValue(value.ColorKey);
            this.BorderColorProperty.UpdateValue(value.BorderColor);
            this.BorderThicknessProperty.UpdateValue(value.BorderThickness);
            this.WidthProperty.UpdateValue(value.Width);
            this.MarginProperty.UpdateValue(value.Margin);
            this.WaterfallDirectionProperty.UpdateValue(value.WaterfallDirection);
            // Recomputes the connector flag with the same test the constructor uses, so toggling
            // reflects the definition that came back.
            this.ShowConnectorsAuxiliaryProperty.UpdateValue(value.Auxiliaries.Any(x => x is ConnectorModifierAuxiliary));
            // Axis settings are refreshed through Update with the value axis settings only.
            this.ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }


        public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }


        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        public GenerateChartLegendVM GenerateLegendSection { get; }

        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }
        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        public DefaultPropertyEditVM<bool> ShowConnectorsAuxiliaryProperty { get; }

        /// <summary>
        /// Fixed caption for the width editor.
        /// </summary>
        public string SizeLabel => "Width";

        public LabelPlacementPropertyEditVM TotalsLabelPlacementProperty { get; }

        public PropertyModeEditVM<ChartFlowDirection> WaterfallDirectionProperty { get; }

        public SizePropertyModeEditVM WidthProperty { get; }

    }
}
