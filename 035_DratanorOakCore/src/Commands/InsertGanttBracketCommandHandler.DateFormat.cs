using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Commands;

public sealed partial class InsertGanttBracketCommandHandler
{
    /// <summary>
    /// The date format a new bracket's label takes: the one the label of the bracket holding the start shows now,
    /// else the one of the nearest bracket. Null when the chart has no bracket or no result yet.
    /// </summary>
    private DateTimeInvariantFormat? ResolveDateFormat(PageObjectKey pageObjectKey, DateTime start)
    {
        var result = _resultInspector.FindPageObjectResult<GanttObjectResult>(pageObjectKey);
        var package = _resultInspector.FindPackage(pageObjectKey);
        if (result is null || package is null) return null;

        var bracket = result.GanttObject.Structure.Brackets
            .OrderBy(x => ContainsStart(x, start) ? 0 : 1)
            .ThenBy(x => ResolveDistance(x, start))
            .FirstOrDefault();
        if (bracket is null) return null;

        var label = package.FindBySelector(new GanttBracketLabelCustomizationTarget(bracket.Key).GetSelector()).FirstOrDefault();
        return label is null ? null : package.ResolveValue<DateTimeInvariantFormat, DateFormatProperty>(label);
    }
}
