/*
 * Record that describes an external connection identified by a file path instead of a service key.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public record DataServiceExternalFileConnection(IFilePath FilePath) : IExternalConnection;
}
