/*
 * Builds the property panel for a Stacked100ColumnPlotDefinition. The constructor seeds one editor
 * per setting from the incoming definition and wires each editor's SetValueCommand through
 * ChangeCommand to a With* call that yields a changed definition. When a newer definition arrives,
 * UpdateValue pushes its values into the same editors, so the editors built once in the
 * constructor are reused. Label placement works differently: it is written as two style
 * customizations aimed at default series labels, and it is read back from the series label
 * annotations in the observer result instead of from a field of the definition.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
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
using System;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
  public sealed class Stacked100ColumnPlotDefinitionVM : PlotDefinitionBaseVM<Stacked100ColumnPlotDefinition>
  {
    /// <summary>
    /// isChartObject goes to the base constructor, and the base's IsChartObject is what the value
    /// axis editor receives further down.
    /// </summary>
    public Stacked100ColumnPlotDefinitionVM(Stacked100ColumnPlotDefinition plotDefinition, PageObjectKey pageObjectKey, IColorSwatchSource colorSource, IColorSchemeResolver resolver, IDefaultColorSchemeResolver defaultColorSchemeResolver, IProjectPipeline projectPipeline, IViewModelFactory viewModelFactory, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector, Boolean isChartObject)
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

      BorderColorProperty = new DefaultPropertyEditVM<IColorPointer>(
        new ColorPointerPropertyEditVM(
          colorSource,
          plotDefinition.BorderColor))
      {
        SetValueCommand = this.ChangeCommand<IColorPointer>((m, v) => m.WithBorderColor(v))
      };

      // Border thickness stays between 0 and 10, with a small step of 0.1 and a large step of 1.
      // For example, 2.0 plus one small step gives 2.1.
      BorderThicknessProperty = new DefaultPropertyEditVM<Double>(
        new NumberPropertyEditVM(plotDefinition.BorderThickness) { SmallChange = 0.1, LargeChange = 1, MinValue = 0, MaxValue = 10 })
      {
        SetValueCommand = this.ChangeCommand<Double>((m, v) => m.WithBorderThickness(v))
      };

      // Only these four placements are offered. The editor starts at LabelPlacementNone because
      // plotDefinition is not read for a placement here; the real value arrives later through
      // UpdateValue.
      var labelPlacements = new ILabelPlacement[] { LabelPlacementNone.Instance, LabelPlacementInside.Base, LabelPlacementInside.Center, LabelPlacementInside.End };
      LabelPlacementProperty = new LabelPlacementPropertyEditVM(LabelPlacementNone.Instance, labelPlacements)
      {
        SetValueCommand = this.ChangeCommand<ILabelPlacement>(LabelPlacementChanged)
      };

      // Width is edited from 1 to 1000 with steps of 1 and 5, starting from
      // plotDefinition.Width.Value. An empty array is passed as the list of size modes.
      WidthProperty = new SizePropertyModeEditVM(
        plotDefinition.Width,
        new SizePropertyEditVM(plotDefinition.Width.Value) { SmallChange = 1, LargeChange = 5, MinValue = 1, MaxValue = 1000 },
        Array.Empty<SizeSettingMode>())
      {
        SetValueCommand = this.ChangeCommand<ModableValue<Double, SizeSettingMode>>((m, v) => m.WithWidth(v))
      };

      MarginProperty = new MarginPropertyEditVM(plotDefinition.Margin)
      {
        SetValueCommand = this.ChangeCommand<ModableValue<Thickness>>((m, v) => m.WithMargin(v))
      };

      GenerateLegendSection = new GenerateChartLegendVM(plotDefinition.Key, commands);

      ShowAxisSettingProperty = viewModelFactory.Create<IShowAxisSettingsPlotPropertyVM>(vm => vm.Set(pageObjectKey, plotDefinition.Key, plotDefinition.ValueAxisSettings, IsChartObject));
      // The category axis editor uses the Table variant. It is the only editor here that takes the
      // selection pipeline and the result inspector.
      CategoryAxisSettingsProperty = new ShowCategoryAxisSettingsPropertyVM(plotDefinition.CategoryAxis, plotDefinition.Key, pageObjectKey, ShowCategoryAxisSettingsType.Table, colorSource, projectPipeline, commands, selectionPipeline, resultInspector);
    }

    public DefaultPropertyEditVM<IColorPointer> BorderColorProperty
    {
      get;
    }

    public DefaultPropertyEditVM<Double> BorderThicknessProperty
    {
      get;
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

    public LabelPlacementPropertyEditVM LabelPlacementProperty
    {
      get;
    }

    public MarginPropertyEditVM MarginProperty
    {
      get;
    }

    public IShowAxisSettingsPlotPropertyVM ShowAxisSettingProperty
    {
      get;
    }

    public SizePropertyModeEditVM WidthProperty
    {
      get;
    }
    
    /// <summary>
    /// Writes both the placement and the label visibility for the series (segment) labels. Choosing
    /// LabelPlacementNone hides the labels rather than only clearing a placement. Each step pushes
    /// onto the style returned by the step before it, so the second customization builds on the
    /// first.
    /// </summary>
    private Stacked100ColumnPlotDefinition LabelPlacementChanged(Stacked100ColumnPlotDefinition pd, ILabelPlacement value)
    {
      // The chosen placement, aimed at Default series labels, is pushed onto the current label
      // placement list. The resulting list becomes the style's placement, and that style replaces
      // pd.
      pd = new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), value)
        .Pipe(pd.Style.LabelPlacement.Push)
        .Pipe(pd.Style.WithLabelPlacement)
        .Pipe(pd.WithStyle);

      // Visibility is true for any placement other than LabelPlacementNone. Picking Inside.Center
      // pushes true and picking None pushes false. pd.Style here is the style already updated by
      // the step above.
      pd = new StaticCustomization<Boolean>(
          new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), !(value is LabelPlacementNone))
        .Pipe(pd.Style.Visibility.Push)
        .Pipe(pd.Style.WithVisibility)
        .Pipe(pd.WithStyle);

      return pd;
    }

    public override void UpdateValue(Stacked100ColumnPlotDefinition value, PlotDefinitionObserverResult result)
    {
      // The label placement comes from the result's package, not from value. If the page object
      // result is not modifiable, the label editor keeps whatever it showed before.
      if (result.PageObjectResult is IModifiablePageObjectResult modifiableResult)
      {
        // Gathers the SeriesLabelAnnotation of every element matched by both selectors, meaning
        // series label annotations belonging to this plot. It takes their distinct placements and
        // reduces them with MaybeExclusive. For example, three labels all at Center leave one
        // distinct placement.
        var maybeLabelPlacement = modifiableResult
          .Package
          .FindBySelector(
            new AllSelector(
              new AnnotationTypeSelector<SeriesLabelAnnotation>(),
              new PartOfPlotSelector(result.PlotDefinition.Key)))
          .Select(x => x.Current.Annotation)
          .OfType<SeriesLabelAnnotation>()
          .Select(x => x.LabelPlacement)
          .Distinct()
          .MaybeExclusive();

        // When there is no value, the label editor is left unchanged rather than reset.
        if (maybeLabelPlacement.HasValue)
        {
          LabelPlacementProperty.UpdateValue(maybeLabelPlacement.Value);
        }
      }
      // The remaining editors are refreshed directly from the new definition.
      ColorKeyProperty.UpdateValue(value.ColorKey);
      BorderColorProperty.UpdateValue(value.BorderColor);
      BorderThicknessProperty.UpdateValue(value.BorderThickness);
      WidthProperty.UpdateValue(value.Width);
      MarginProperty.UpdateValue(value.Margin);
      ShowAxisSettingProperty.Update(value.ValueAxisSettings);
    }

  }

}
