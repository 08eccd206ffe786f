/*
 * Gives row and column dimension metadata in two forms: read once from a computed result, or
 * observed as a stream of lists for a page object key.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Dimensions;

/// <summary>
/// Can an input provide information about dimensions that originate from data.
/// </summary>
public interface IDataDimensionMetaDataProvider
{
    /// <summary>
    /// Pull form: reads from the result passed in and returns a sequence.
    /// </summary>
    IEnumerable<DataDimensionMetaData> GetColumns(IDataPageObjectResult result);
    IEnumerable<DataDimensionMetaData> GetRows(IDataPageObjectResult result);

    IObservable<ImmutableList<DataDimensionMetaData>> ObserveColumnDataDimensions(PageObjectKey pageObjectKey);

    IObservable<ImmutableList<DataDimensionMetaData>> ObserveRowDataDimensions(PageObjectKey pageObjectKey);
}
