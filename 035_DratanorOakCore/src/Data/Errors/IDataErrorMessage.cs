/*
 * Empty marker interface for data error types, as returned by a tracker's ErrorMessage.
 */
namespace Dratanor.Oak.Core.Data.Errors
{
    public interface IDataErrorMessage
    {
    }
}
