/*
 * Changes the file path of a data connection group for the given data service keys and returns the
 * resulting IFilePath.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.UI.ViewModels.DataConnections;

namespace Dratanor.Oak.UI.Services
{
    public interface IChangeDataConnectionGroupFilePathService
    {
        IFilePath Change(IDataConnectionGroupKey dataConnectionGroupKey, ImmutableArray<DataServiceKey> dataServiceKeys);
    }
}
