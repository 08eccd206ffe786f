using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Services;

public interface ITableObjectTemplateFactory
{
    /// <summary>
    /// Unlike the financial table factory, pageObjectData is required here.
    /// </summary>
    ITemplate<IPageObject> Create(IDataService dataService, EmbeddedOverridableData pageObjectData);
}
