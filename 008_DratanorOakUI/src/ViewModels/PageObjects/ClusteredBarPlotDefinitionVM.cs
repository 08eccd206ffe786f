/*
 * Builds the property panel for a clustered bar plot definition. The constructor creates one
 * editor per setting, seeds each from the incoming definition, and wires its SetValueCommand
 * through the base ChangeCommand. An edit then maps the current definition m and the new value v
 * to the result of the matching With method. The editors are assigned once, to get-only
 * properties. Later definitions reach them only through UpdateValue, which pushes each field back
 * into the editor that was seeded from it.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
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
    /// Specialises the generic plot base for ClusteredBarPlotDefinition, so UpdateValue receives
    /// that concrete type.
    /// </summary>
    public sealed class ClusteredBarPlotDefinitionVM : PlotDefinitionBaseVM<ClusteredBarPlotDefinition>
    {
        /// <summary>
        /// isChartObject goes to the base and is read back as IsChartObject when the value axis
        /// editor is configured; the other services are handed on to the editors that need them.
        /// </summary>
        public ClusteredBarPlotDefinitionVM(ClusteredBarPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, bool isChartObject)
            : base(plotDefinition, isChartObject)
        {
            // The colour scheme editor is seeded from ColorKey and uses the project pipeline and
            // both resolvers to resolve schemes; a chosen scheme is written back through
            // WithColorKey.
            this.ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver)
            {
                SetValueCommand = this.ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v))
            };

            // Border colour is edited by a colour pointer editor backed by the swatch source and
            // wrapped in DefaultPropertyEditVM.
            this.BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor))
            {
                SetValueCommand = this.ChangeCommand<IColorPointer>((p, v) => p.WithBorderColor(v))
            };

            // Border thickness is bounded from 0 to 10; SmallChange is 0.1 and LargeChange is 1,
            // so ten small steps equal one large step.
            this.BorderThicknessProperty = new DefaultPropertyEditVM<double>(new NumberPropertyEditVM(plotDefinition.BorderThickness)
            {
                SmallChange = 0.1,
                LargeChange = 1,
                MinValue = 0,
                MaxValue = 10
            })
            {
                SetValueCommand = this.ChangeCommand<double>((m, v) => m.WithBorderThickness(v))
            };

            // Offers five placements in this order: none, inside at base, centre or end, and
            // outside. The current placement is read from the nested LabelSettings.Label.
            this.LabelPlacementProperty = new LabelPlacementPropertyEditVM(plotDefinition.LabelSettings.Label, new ILabelPlacement[]
                {
                    LabelPlacementNone.Instance,
                    LabelPlacementInside.Base,
                    LabelPlacementInside.Center,
                    LabelPlacementInside.End,
                    LabelPlacementOutside.Instance
                })
            {
                // Although the value was read from LabelSettings.Label, the edit goes to the
                // definition's own WithLabelPlacement.
                SetValueCommand = this.ChangeCommand<ILabelPlacement>((m, v) => m.WithLabelPlacement(v))
            };

            // Gap may be zero and offers only the automatic gap and a gap relative to the bar height
            // (the two the clustered renderer reads), unlike height, which passes no mode list and
            // starts at one.
            this.GapProperty = new SizePropertyModeEditVM(plotDefinition.Gap, new SizePropertyEditVM(plotDefinition.Gap.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 0,
                MaxValue = 1000
            }, SizeSettingMode.Automatic, SizeSettingMode.Relative)
            {
                // The gap value and its mode travel together as one ModableValue, so WithGap
                // receives both at once.
                SetValueCommand = this.ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithGap(v))
            };

            // Height shares gap's step sizes and upper bound: a small step moves it by 1, a large
            // step by 5, up to 1000.
            this.HeightProperty = new SizePropertyModeEditVM(plotDefinition.Height, new SizePropertyEditVM(plotDefinition.Height.Value)
            {
                SmallChange = 1,
                LargeChange = 5,
                MinValue = 1,
                MaxValue = 1000
            })
            {
                SetValueCommand = this.ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v))
            };

            // Margin is edited as a ModableValue of Thickness and written back whole through
            // WithMargin.
            this.MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand = this.ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
            };

            // The legend section is keyed by the plot's Key and works through the shared command
            // container, not through a SetValueCommand.
            this.GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

            // The value axis editor is created by the factory and configured in the Set callback
            // with both keys, the value axis settings and IsChartObject.
            this.ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject));

            // Offers two auxiliary kinds, a clustered value jump and a clustered Cagr. Each is
            // created with empty auxiliary, dimension and series keys. The result inspector is
            // passed along with them.
            this.AuxiliariesProperty = new AuxiliariesVM(plotDefinition.Key, pageObjectKey, new IModifierAuxiliary[] { ClusteredValueJumpModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, Core.Tables.StructureDimensionKey.Empty, Core.Tables.StructureDimensionKey.Empty, SeriesKey.Empty, SeriesKey.Empty), ClusteredCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, Core.Tables.StructureDimensionKey.Empty, Core.Tables.StructureDimensionKey.Empty, SeriesKey.Empty, SeriesKey.Empty) }, resultInspector)
            {
                // The whole auxiliary list is replaced as one ImmutableArray through
                // WithAuxiliaries.
                SetValueCommand = this.ChangeCommand<ImmutableArray<IModifierAuxiliary>>((m, v) => m.WithAuxiliaries(v))
            };

            // The category axis editor uses the Table settings type and also receives the
            // selection pipeline and the result inspector.
            this.CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        public AuxiliariesVM AuxiliariesProperty { get; }

        public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }

        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

        public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

        public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

        public SizePropertyModeEditVM GapProperty { get; }
        public GenerateChartLegendVM GenerateLegendSection { get; }

        public SizePropertyModeEditVM HeightProperty { get; }

        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }

        public MarginPropertyEditVM MarginProperty { get; }

        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        /// <summary>
        /// Refreshes the constructor's editors from a newer definition, feeding each from the same
        /// field it was seeded from.
        /// </summary>
        public override void UpdateValue(ClusteredBarPlotDefinition value, PlotDefinitionObserverResult result)
        {
            this.ColorKeyProperty.UpdateValue(value.ColorKey);
            this.BorderColorProperty.UpdateValue(value.BorderColor);
            this.BorderThicknessProperty.UpdateValue(value.BorderThickness);
            // Label placement is refreshed from LabelSettings.Label, the same nested value used at
            // construction.
            this.LabelPlacementProperty.UpdateValue(value.LabelSettings.Label);
            this.HeightProperty.UpdateValue(value.Height);
            this.MarginProperty.UpdateValue(value.Margin);
            this.AuxiliariesProperty.UpdateValue(value.Auxiliaries);

            // The value axis editor is refreshed through its own Update method rather than
            // UpdateValue.
            this.ShowAxisSettingProperty.Update(value.ValueAxisSettings);
            this.GapProperty.UpdateValue(value.Gap);
        }
    }
}
