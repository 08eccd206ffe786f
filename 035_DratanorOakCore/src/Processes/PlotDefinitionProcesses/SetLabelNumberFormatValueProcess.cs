/*
 * Records a label number format choice on one plot definition's style by pushing a customization,
 * keyed by target, onto its number format list. The value is stored as given, whether it is taken
 * from data or is an actual format. Every other plot definition, and a matching one without a
 * static style, passes through unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetLabelNumberFormatValueProcess : IProcess<Project, Project>
{
    private readonly INumberFormatValue _numberFormatValue;
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly IStaticCustomizationTarget _target;

    public SetLabelNumberFormatValueProcess(PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, INumberFormatValue numberFormatValue)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _target = target;
        _numberFormatValue = numberFormatValue;
    }

    public Project Resolve(Project project)
    {
        project = ProjectVisitorModule.VisitPlotDefinition(project, ps =>
        {
            // Only the definition with the matching key is changed; all others are returned as
            // they are.
            if (ps.Key != _plotDefinitionKey)
            {
                return ps;
            }

            if (ps is not IStaticStylePlotDefinition staticStylePlotDefinition)
            {
                return ps;
            }

            // Pushing adds this entry and leaves earlier entries in place, and the style is
            // rebuilt through WithNumberFormat rather than edited.
            var item = new StaticCustomization<INumberFormatValue>(_target, _numberFormatValue);
            var newStyle = staticStylePlotDefinition.Style
                .NumberFormat
                .Push(item)
                .Pipe(staticStylePlotDefinition.Style.WithNumberFormat);

            return staticStylePlotDefinition.WithStyle(newStyle);
        });

        return project;
    }
}
