/*
 * Styles a table object from readable data and creates data services for given columns and rows.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DocumentModel.Templating
{
    public interface ITableObjectStyle
    {
        TableObject ApplyStyle(TableObject tableObject, IReadableData data);
        IDataService CreateData(int columns, int rows);
    }
}
