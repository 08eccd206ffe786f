/*
 * Creates a page-object template for a financial table fed by a data service; pageObjectData is
 * optional and defaults to null.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Services;

public interface IFinancialTableObjectTemplateFactory
{
    ITemplate<IPageObject> Create(
        IDataService dataService,
        EmbeddedOverridableData? pageObjectData = null
    );
}
