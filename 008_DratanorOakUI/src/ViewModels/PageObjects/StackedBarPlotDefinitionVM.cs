/*
 * Builds the property editors for a stacked bar plot definition. The constructor creates one
 * editor per editable setting and seeds it with the definition's current value. Each editor gets a
 * SetValueCommand from ChangeCommand. That command wraps a lambda that takes the definition and
 * the new value and returns a changed copy through one of its With methods. When a new definition
 * arrives, UpdateValue pushes each field back into its editor. The legend section and the category
 * axis editor are built once and are not refreshed there.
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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// Properties of a <see cref="StackedBarPlotDefinition"/>.
    /// </summary>
    public class StackedBarPlotDefinitionVM : PlotDefinitionBaseVM<StackedBarPlotDefinition>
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
        public StackedBarPlotDefinitionVM(StackedBarPlotDefinition plotDefinition, PageObjectKey pageObjectKey,
                                          IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline,
                                          IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, bool isChartObject)
            : base(plotDefinition, isChartObject)
        {
            {
                // The inner editor is built from the swatch source and the current border color.
                // The outer DefaultPropertyEditVM wraps it and holds the command.
                var property = new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor);
                // This lambda spells out its parameter types, while the later ChangeCommand calls
                // infer them from the generic argument. Either way the result is the copy returned
                // by WithBorderColor.
                BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(property)
                {
                    SetValueCommand = ChangeCommand<IColorPointer>((StackedBarPlotDefinition p, IColorPointer v) => p.WithBorderColor(v)),
                };
            }

            {
                // The editor is configured with the range 0 to 10, a small step of 0.1 and a large
                // step of 1.0. For example, one small step up from 2.0 is meant to reach 2.1.
                var property = new NumberPropertyEditVM(plotDefinition.BorderThickness)
                {
                    SmallChange = 0.1,
                    LargeChange = 1.0,
                    MinValue = 0.0,
                    MaxValue = 10.0,
                };
                // The command stores the number through WithBorderThickness. UpdateValue later
                // refreshes this editor from the same BorderThickness field.
                BorderThicknessProperty = new DefaultPropertyEditVM<double>(property)
                {
                    SetValueCommand = ChangeCommand<double>((m, v) => m.WithBorderThickness(v)),
                };
            }

            // Unlike the other editors, the scheme selector takes the project pipeline and both
            // scheme resolvers as well as the swatch source. The chosen scheme pointer is written
            // back through WithColorKey.
            ColorKeyProperty = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver)
            {
                SetValueCommand = ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v)),
            };

            {
                // Inside labels offer four choices: none, or inside at the base, center or end.
                // The editor receives them in this array order.
                var placements = new ILabelPlacement[] { LabelPlacementNone.Instance, LabelPlacementInside.Base, LabelPlacementInside.Center, LabelPlacementInside.End };
                // The editor is seeded from LabelSettings.InsideLabel, and UpdateValue reads the
                // same field. If one of them is changed, the other must change with it.
                LabelPlacementProperty = new LabelPlacementPropertyEditVM("Label placement", plotDefinition.LabelSettings.InsideLabel, placements)
                {
                    SetValueCommand = ChangeCommand<ILabelPlacement>((m, v) => m.WithLabelPlacement(v)),
                };
            }

            {
                // Total labels offer only two choices: none or outside.
                var placements = new ILabelPlacement[] { LabelPlacementNone.Instance, LabelPlacementOutside.Instance };
                TotalsLabelPlacementProperty = new LabelPlacementPropertyEditVM("Total label placement", plotDefinition.LabelSettings.TotalLabel, placements)
                {
                    SetValueCommand = ChangeCommand<ILabelPlacement>((m, v) => m.WithTotalsLabelPlacement(v)),
                };
            }

            {
                // The numeric editor sees only Height.Value, configured with the range 1 to 1000
                // and steps of 1 and 5.
                var property = new SizePropertyEditVM(plotDefinition.Height.Value)
                {
                    SmallChange = 1,
                    LargeChange = 5,
                    MinValue = 1,
                    MaxValue = 1000,
                };
                // The mode editor wraps the numeric editor together with the full ModableValue.
                // Its command therefore stores the number and the SizeSettingMode together through
                // WithHeight.
                HeightProperty = new SizePropertyModeEditVM(plotDefinition.Height, property)
                {
                    SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((m, v) => m.WithHeight(v)),
                };
            }

            // The margin is edited as a ModableValue of Thickness and written back through
            // WithMargin.
            MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
            {
                SetValueCommand = ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v)),
            };

            // The legend section receives only the plot key and the command container. UpdateValue
            // never refreshes it.
            GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

            // The factory creates the editor and then runs this callback to configure it.
            ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm =>
            {
                // This passes the inherited IsChartObject property rather than the constructor
                // parameter. The base constructor has already run, so both hold the same value
                // here.
                vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject);
            });

            {
                // Two auxiliary instances are created with empty keys. The definition's own
                // Auxiliaries are not passed to the constructor. AuxiliariesProperty first
                // receives them through UpdateValue.
                var auxiliaries = new IModifierAuxiliary[]
                {
                    StackedValueJumpModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty, StructureDimensionKey.Empty),
                    StackedCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty, StructureDimensionKey.Empty),
                };
                // The command replaces the whole immutable array at once through WithAuxiliaries.
                AuxiliariesProperty = new AuxiliariesVM(plotDefinition.Key, pageObjectKey, auxiliaries, resultInspector)
                {
                    SetValueCommand = ChangeCommand<ImmutableArray<IModifierAuxiliary>>((m, v) => m.WithAuxiliaries(v)),
                };
            }

            // The category axis editor uses the Table type and the definition's CategoryAxis. No
            // SetValueCommand is assigned here, and UpdateValue does not refresh this editor.
            CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey,
                ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
        }

        /// <summary>
        /// Gets the auxiliaries settings.
        /// </summary>
        public AuxiliariesVM AuxiliariesProperty { get; }

        /// <summary>
        /// Gets the border color property.
        /// </summary>
        public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }

        /// <summary>
        /// Gets the border thickness.
        /// </summary>
        public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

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
        /// Gets the height property.
        /// </summary>
        public SizePropertyModeEditVM HeightProperty { get; }

        /// <summary>
        /// Gets the label placement property.
        /// </summary>
        public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }

        /// <summary>
        /// Gets the margin property.
        /// </summary>
        public MarginPropertyEditVM MarginProperty { get; }

        /// <summary>
        /// Gets the display axis setting property.
        /// </summary>
        public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

        /// <summary>
        /// Gets the totals label placement property.
        /// </summary>
        public LabelPlacementPropertyEditVM TotalsLabelPlacementProperty { get; }

        /// <inheritdoc />
        public override void UpdateValue(StackedBarPlotDefinition value, PlotDefinitionObserverResult result)
        {
            // Each editor receives the field of the new definition that matches the one it was
            // seeded from in the constructor.
            ColorKeyProperty.UpdateValue(value.ColorKey);
            BorderColorProperty.UpdateValue(value.BorderColor);
            BorderThicknessProperty.UpdateValue(value.BorderThickness);
            LabelPlacementProperty.UpdateValue(value.LabelSettings.InsideLabel);
            TotalsLabelPlacementProperty.UpdateValue(value.LabelSettings.TotalLabel);
            HeightProperty.UpdateValue(value.Height);
            MarginProperty.UpdateValue(value.Margin);
            // This is the first point where the auxiliaries editor sees the definition's actual
            // list.
            AuxiliariesProperty.UpdateValue(value.Auxiliaries);
            // The axis settings editor is refreshed through Update rather than UpdateValue. It is
            // given only ValueAxisSettings, the same value it received from Set in the
            // constructor.
            ShowAxisSettingProperty.Update(value.ValueAxisSettings);
        }
    }
}
