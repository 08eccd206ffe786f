using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Data;

/// <summary>
/// Provides methods to transform the object structure back to raw data
/// </summary>
/// <remarks>
/// This service is used to rebuild the RawData model from the current object state. It's particularly useful
/// during scenarios like import/export where the current content needs to be extracted eg. for
/// copy/paste or transformation into different formats.
/// </remarks>
public interface IDataTransformationService
{
    /// <summary>
    /// When clearFormulas is true, formulas are removed from the resulting cells, so that the raw
    /// data can be pasted into another place without them.
    /// </summary>
    RawData<ContentCell>? BakeFromStructure(PageObjectKey pageObjectKey, bool clearFormulas = false);
}
