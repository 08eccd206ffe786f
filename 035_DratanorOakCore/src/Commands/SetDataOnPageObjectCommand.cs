/*
 * Carries the key of a page object, its new tabular data, and optional external sheets, previous
 * data and recalculation flag.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.Infrastructure.Tabular;
namespace Dratanor.Oak.Core.Commands;

public sealed record SetDataOnPageObjectCommand(
    PageObjectKey PageObjectKey, 
    ITabularData Data,
    IEnumerable<(string SanitizedTableName, ITabularData Data)>? ExternalSheets = null,
    ITabularData? PreviousData = null,
    bool ShouldRecalculate = false);
