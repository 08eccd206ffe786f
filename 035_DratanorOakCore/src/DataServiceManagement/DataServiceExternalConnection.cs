/*
 * Record that wraps a data-service key as one kind of external connection for grouping.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public record DataServiceExternalConnection(DataServiceKey DataServiceKey) : IExternalConnection;
}
