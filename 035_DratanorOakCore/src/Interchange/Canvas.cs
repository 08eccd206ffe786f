/*
 * Pairs an array of page objects with an array of data services; both must be set at
 * initialization.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Interchange;

public sealed class Canvas
{
    public required IPageObject[] PageObjects { get; init; }

    public required IDataService[] DataServices { get; init; }
}
