/*
 * Error marker for a worksheet that cannot be found, with a shared Default instance and no fields.
 */
namespace Dratanor.Oak.Core.Data.Errors
{
    public sealed class WorksheetNotFoundErrorMessage : IDataErrorMessage
    {
        public readonly static WorksheetNotFoundErrorMessage Default = new WorksheetNotFoundErrorMessage();

        public WorksheetNotFoundErrorMessage()
        {
        }
    }
}
