/*
 * Returns a TableObject with the custom visual grid preferences applied to the given one.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Services;

public interface IVisualGridPreferencesApplicator
{
    TableObject ApplyCustomPreferences(TableObject tableObject);
}
