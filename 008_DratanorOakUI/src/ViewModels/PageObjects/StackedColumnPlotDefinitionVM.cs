/*
 * Exposes each editable setting of a stacked column plot definition as its own property editor
 * view model. The constructor seeds every editor from the incoming definition. It gives most of
 * them a SetValueCommand built by ChangeCommand from a lambda that turns the current definition
 * and an edited value into a new definition through a With method. UpdateValue later pushes a
 * newer definition back into nine of the editors. The legend section and the category axis editor
 * are not touched there.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.PageObjects;

public sealed class StackedColumnPlotDefinitionVM : PlotDefinitionBaseVM<StackedColumnPlotDefinition>
{
	public ModableColorSchemeSelectorVM ColorKeyProperty { get; }

	public DefaultPropertyEditVM<IColorPointer> BorderColorProperty { get; }

	public DefaultPropertyEditVM<double> BorderThicknessProperty { get; }

	public LabelPlacementPropertyEditVM LabelPlacementProperty { get; }

	public LabelPlacementPropertyEditVM TotalsLabelPlacementProperty { get; }

	public SizePropertyModeEditVM WidthProperty { get; }

	public MarginPropertyEditVM MarginProperty { get; }

	public GenerateChartLegendVM GenerateLegendSection { get; }

	public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty { get; }

	public AuxiliariesVM AuxiliariesProperty { get; }

	public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty { get; }

	public StackedColumnPlotDefinitionVM(StackedColumnPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, ISelectionPipeline selectionPipeline, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, bool isChartObject)
		: base(plotDefinition, isChartObject)
	{
		ModableColorSchemeSelectorVM modableColorSchemeSelectorVM = new ModableColorSchemeSelectorVM(plotDefinition.ColorKey, projectPipeline, colorSource, resolver, defaultColorSchemeResolver);
		// The lambda receives a definition and the picked scheme pointer and returns
		// m.WithColorKey(v). Every SetValueCommand below follows this same
		// model-plus-value-to-new-model shape, differing only in the value type and the With
		// method called.
		modableColorSchemeSelectorVM.SetValueCommand = ChangeCommand<IColorSchemePointer>((StackedColumnPlotDefinition m, IColorSchemePointer v) => m.WithColorKey(v));
		ColorKeyProperty = modableColorSchemeSelectorVM;
		ColorPointerPropertyEditVM propertyEditVM = new ColorPointerPropertyEditVM(colorSource, plotDefinition.BorderColor);
		// The chained assignment stores the editor in the public property and in a local at the
		// same time, so the command can be attached through the local afterwards.
		DefaultPropertyEditVM<IColorPointer> defaultPropertyEditVM = (BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(propertyEditVM));
		defaultPropertyEditVM.SetValueCommand = ChangeCommand<IColorPointer>((StackedColumnPlotDefinition m, IColorPointer v) => m.WithBorderColor(v));
		// Border thickness is edited as a plain number between 0 and 10. It steps by 0.1 on a
		// small change and by 1 on a large one.
		NumberPropertyEditVM propertyEditVM2 = new NumberPropertyEditVM(plotDefinition.BorderThickness)
		{
			SmallChange = 0.1,
			LargeChange = 1.0,
			MinValue = 0.0,
			MaxValue = 10.0
		};
		DefaultPropertyEditVM<double> defaultPropertyEditVM2 = (BorderThicknessProperty = new DefaultPropertyEditVM<double>(propertyEditVM2));
		defaultPropertyEditVM2.SetValueCommand = ChangeCommand<double>((StackedColumnPlotDefinition m, double v) => m.WithBorderThickness(v));
		// These four choices (none, inside at base, center or end) are the only inside placements
		// the editor offers. The starting selection comes from LabelSettings.InsideLabel.
		ILabelPlacement[] resources = new ILabelPlacement[4]
		{
			LabelPlacementNone.Instance,
			LabelPlacementInside.Base,
			LabelPlacementInside.Center,
			LabelPlacementInside.End
		};
		LabelPlacementPropertyEditVM labelPlacementPropertyEditVM = new LabelPlacementPropertyEditVM("Label placement", plotDefinition.LabelSettings.InsideLabel, resources);
		labelPlacementPropertyEditVM.SetValueCommand = ChangeCommand<ILabelPlacement>((StackedColumnPlotDefinition m, ILabelPlacement v) => m.WithLabelPlacement(v));
		LabelPlacementProperty = labelPlacementPropertyEditVM;
		// The totals editor offers just two choices, no label or outside. It is seeded from
		// LabelSettings.TotalLabel and writes back through WithTotalsLabelPlacement.
		ILabelPlacement[] resources2 = new ILabelPlacement[2]
		{
			LabelPlacementNone.Instance,
			LabelPlacementOutside.Instance
		};
		LabelPlacementPropertyEditVM labelPlacementPropertyEditVM2 = new LabelPlacementPropertyEditVM("Total label placement", plotDefinition.LabelSettings.TotalLabel, resources2);
		labelPlacementPropertyEditVM2.SetValueCommand = ChangeCommand<ILabelPlacement>((StackedColumnPlotDefinition m, ILabelPlacement v) => m.WithTotalsLabelPlacement(v));
		TotalsLabelPlacementProperty = labelPlacementPropertyEditVM2;
		// The inner number editor holds only the raw Width.Value, limited to 1–1000 with steps of
		// 1 and 5.
		SizePropertyEditVM propertyEditVM3 = new SizePropertyEditVM(plotDefinition.Width.Value)
		{
			SmallChange = 1.0,
			LargeChange = 5.0,
			MinValue = 1.0,
			MaxValue = 1000.0
		};
		// The mode editor wraps the full modable Width around that number editor. It is passed an
		// empty list of SizeSettingMode values, so no mode choices are supplied here.
		SizePropertyModeEditVM sizePropertyModeEditVM = new SizePropertyModeEditVM(plotDefinition.Width, propertyEditVM3, Array.Empty<SizeSettingMode>());
		sizePropertyModeEditVM.SetValueCommand = ChangeCommand<ModableValue<double, SizeSettingMode>>((StackedColumnPlotDefinition m, ModableValue<double, SizeSettingMode> v) => m.WithWidth(v));
		WidthProperty = sizePropertyModeEditVM;
		MarginPropertyEditVM marginPropertyEditVM = new MarginPropertyEditVM(plotDefinition.Margin);
		marginPropertyEditVM.SetValueCommand = ChangeCommand<ModableValue<Dratanor.Elements.Primitives.Thickness>>((StackedColumnPlotDefinition m, ModableValue<Dratanor.Elements.Primitives.Thickness> v) => m.WithMargin(v));
		MarginProperty = marginPropertyEditVM;
		GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);
		// The factory creates the axis editor and then runs this delegate to hand it the page
		// object key, the plot key, the current value axis settings and IsChartObject.
		// IsChartObject is already available because the base constructor has run by this point.
		ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(delegate(IShowAxisSettingsPlotPropertyVM vm)
		{
			vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject);
		});
		// The two auxiliaries are built with empty auxiliary and dimension keys. They are passed
		// to AuxiliariesVM together with the plot and page object keys and the result inspector.
		IModifierAuxiliary[] auxiliaries = new IModifierAuxiliary[2]
		{
			StackedValueJumpModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty, StructureDimensionKey.Empty),
			StackedCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.Empty, StructureDimensionKey.Empty, StructureDimensionKey.Empty)
		};
		AuxiliariesVM auxiliariesVM = new AuxiliariesVM(plotDefinition.Key, pageObjectKey, auxiliaries, resultInspector);
		auxiliariesVM.SetValueCommand = ChangeCommand<ImmutableArray<IModifierAuxiliary>>((StackedColumnPlotDefinition m, ImmutableArray<IModifierAuxiliary> v) => m.WithAuxiliaries(v));
		AuxiliariesProperty = auxiliariesVM;
		// The category axis editor is built with ShowCategoryAxisSettingsType.Table and the shared
		// pipelines and command container. No SetValueCommand is attached to it here.
		CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
	}

	/// <summary>
	/// Refreshes the editors from a newer definition in the same order they were built. The result
	/// argument is not read.
	/// </summary>
	public override void UpdateValue(StackedColumnPlotDefinition value, PlotDefinitionObserverResult result)
	{
		ColorKeyProperty.UpdateValue(value.ColorKey);
		BorderColorProperty.UpdateValue(value.BorderColor);
		BorderThicknessProperty.UpdateValue(value.BorderThickness);
		LabelPlacementProperty.UpdateValue(value.LabelSettings.InsideLabel);
		TotalsLabelPlacementProperty.UpdateValue(value.LabelSettings.TotalLabel);
		WidthProperty.UpdateValue(value.Width);
		MarginProperty.UpdateValue(value.Margin);
		AuxiliariesProperty.UpdateValue(value.Auxiliaries);
		// The value axis editor is refreshed through Update rather than UpdateValue, and it
		// receives only the definition's ValueAxisSettings.
		ShowAxisSettingProperty.Update(value.ValueAxisSettings);
	}
}
