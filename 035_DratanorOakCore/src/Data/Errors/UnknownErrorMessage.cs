/*
 * Catch-all error marker with a shared Default instance; it holds no details about the failure.
 */
using Dratanor.Data.Readers.Excel.Exceptions;

namespace Dratanor.Oak.Core.Data.Errors
{
    public sealed class UnknownErrorMessage : IDataErrorMessage
    {
        public readonly static UnknownErrorMessage Default = new UnknownErrorMessage();

        public UnknownErrorMessage()
        {
        }
    }
}
