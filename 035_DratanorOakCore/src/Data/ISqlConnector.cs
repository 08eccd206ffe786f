/*
 * Connects a page object to SQL data; only a replace form exists, unlike the Excel connector.
 */
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.DocumentModel;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Data;

public interface ISqlConnector
{
    Task<SqlConnectionResult> ReplaceConnectAsync(PageObjectKey pageObjectKey, SqlImportDefinition definition);
}
