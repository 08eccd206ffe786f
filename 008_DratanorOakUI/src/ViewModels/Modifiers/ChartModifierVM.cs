using System;
using System.Collections.Immutable;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data.Naming;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for a chart drawn in table cells: its plot definition, edited by the editor the plot
    /// definition factory gives for the chart's type, and its number format; each edit produces a
    /// new modifier through its With method.
    /// </summary>
    /// <remarks>
    /// The factory hands over every service of the chart editors; the plot definition's own editor
    /// is made by the plot definition factory, so the rest are not kept here.
    /// </remarks>
    public sealed class ChartModifierVM : ModifierImmutableBaseVM<ChartModifier>
    {
        public ChartModifierVM(ChartModifier modifier, PageObjectKey pageObjectKey, IColorSwatchSource colorSource,
            IColorSchemeResolver colorSchemeResolver, IDimensionNaming dimensionNaming, IProjectPipeline projectPipeline,
            ISelectionPipeline selectionPipeline, IPlotDefinitionInspector plotDefinitionInspector, IModifierObserver modifierObserver,
            IPlotDefinitionFactory plotDefinitionFactory, IPlotDefinitionVIewModelFactory plotDefinitionViewModelFactory,
            IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, IConfiguration configuration)
            : base(modifier)
        {
            PlotDefinitionProperty = plotDefinitionViewModelFactory.CreateViewModel(modifier.PlotDefinition, pageObjectKey, commands);
            PlotDefinitionProperty.SetValueCommand = ChangeCommand<IPlotDefinition>((m, v) => m.WithPlotDefinition(v));

            NumberFormatSettingsProperty = new NumberFormatSettingsContainerPropertyEditVM(modifier.NumberFormatSettings)
            {
                SetValueCommand = ChangeCommand<NumberFormatSettingsContainer>((m, v) => m.WithNumberFormatSettings(v))
            };
        }

        public NumberFormatSettingsContainerPropertyEditVM NumberFormatSettingsProperty { get; }

        public IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition> PlotDefinitionProperty { get; }

        protected override void UpdateFromModifier(ChartModifier modifier, IModifierResult modifierResult)
        {
            PlotDefinitionProperty.UpdateValue(new PlotDefinitionObserverResult(modifier.PlotDefinition, modifierResult.PageObjectResult,
                ImmutableArray<IPageObjectPlotDefinitionNotification>.Empty));
            NumberFormatSettingsProperty.UpdateValue(modifier.NumberFormatSettings);
        }
    }
}
