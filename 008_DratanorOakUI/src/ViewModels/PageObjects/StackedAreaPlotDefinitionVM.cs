/*
 * Builds the property panel for a StackedAreaPlotDefinition. The constructor creates one editor
 * per setting from the incoming definition and wires each editor's SetValueCommand through
 * ChangeCommand to the matching With* call, which produces the changed definition. UpdateValue
 * later pushes a newer definition's values into those same editors. Compared with the column
 * variant in this document, it edits marker kind, color and size instead of border, width and
 * label placement, and it reads nothing from the observer result.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core;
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
using System;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
  public sealed class StackedAreaPlotDefinitionVM : PlotDefinitionBaseVM<StackedAreaPlotDefinition>
  {
    public StackedAreaPlotDefinitionVM(StackedAreaPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, Boolean isChartObject)
      : base(plotDefinition, isChartObject)
    {
      ColorKeyProperty = new ModableColorSchemeSelectorVM(
        plotDefinition.ColorKey,
        projectPipeline,
        colorSource,
        resolver,
        defaultColorSchemeResolver)
      {
        SetValueCommand = this.ChangeCommand<IColorSchemePointer>((m, v) => m.WithColorKey(v))
      };

      // The marker kind is chosen through an enum editor over the MarkerKind values, starting from
      // the definition's current kind.
      MarkerKindProperty = new DefaultPropertyEditVM<MarkerKind>(new EnumPropertyEditVM<MarkerKind>(plotDefinition.MarkerKind))
      {
        SetValueCommand = this.ChangeCommand<MarkerKind>((m, v) => m.WithMarkerKind(v))
      };

      MarkerColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(colorSource, plotDefinition.MarkerColor))
      {
        SetValueCommand = this.ChangeCommand<IColorPointer>((m, v) => m.WithMarkerColor(v))
      };

      // Marker size is an unsigned integer limited to 1 through 100, so a size of 0 cannot be
      // entered through this editor.
      MarkerSizeProperty = new DefaultPropertyEditVM<UInt32>(new UnsignedIntegerPropertyEditVM(plotDefinition.MarkerSize) { MinValue = 1, MaxValue = 100 })
      {
        SetValueCommand = this.ChangeCommand<UInt32>((m, v) => m.WithMarkerSize(v))
      };

      MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
      {
        SetValueCommand = this.ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
      };

      GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

      // IsChartObject is the base property, set from isChartObject in the base constructor call
      // above.
      ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject));
      // The category axis editor uses the Table variant. It is the only editor here that takes the
      // selection pipeline and the result inspector.
      CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
    }

    public ShowCategoryAxisSettingsPropertyVM CategoryAxisSettingsProperty
    {
      get;
    }

    public ModableColorSchemeSelectorVM ColorKeyProperty
    {
      get;
    }

    public GenerateChartLegendVM GenerateLegendSection
    {
      get;
    }

    public MarginPropertyEditVM MarginProperty
    {
      get;
    }

    public DefaultPropertyEditVM<IColorPointer> MarkerColorProperty
    {
      get;
    }

    public DefaultPropertyEditVM<MarkerKind> MarkerKindProperty
    {
      get;
    }

    public DefaultPropertyEditVM<UInt32> MarkerSizeProperty
    {
      get;
    }

    public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty
    {
      get;
    }

    /// <summary>
    /// Refreshes the editors from value alone; result is not read here. The legend and category
    /// axis editors are not refreshed by this method.
    /// </summary>
    public override void UpdateValue(StackedAreaPlotDefinition value, PlotDefinitionObserverResult result)
    {
      ColorKeyProperty.UpdateValue(value.ColorKey);
      MarkerKindProperty.UpdateValue(value.MarkerKind);
      MarkerColorProperty.UpdateValue(value.MarkerColor);
      MarkerSizeProperty.UpdateValue(value.MarkerSize);
      MarginProperty.UpdateValue(value.Margin);
      ShowAxisSettingProperty.Update(value.ValueAxisSettings);
    }

  }

}
