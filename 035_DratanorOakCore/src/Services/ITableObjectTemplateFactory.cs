using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Services;

public interface ITableObjectTemplateFactory
{
    /// <summary>
    /// pageObjectData may be left out: the table then holds no data of its own.
    /// </summary>
    ITemplate<IPageObject> Create(IDataService dataService, EmbeddedOverridableData pageObjectData = null);
}
