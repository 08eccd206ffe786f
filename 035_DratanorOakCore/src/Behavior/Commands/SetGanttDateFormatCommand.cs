/*
 * Defines an immutable record that bundles a date format with a customization target and page
 * object key.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// As a positional record, instances compare equal when all three members are equal.
    /// </summary>
    public record SetGanttDateFormatCommand (DateTimeInvariantFormat DateFormat, IStaticCustomizationTarget Target, PageObjectKey PageObjectKey);

}
