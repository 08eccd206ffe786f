/*
 * Error marker for a named range that cannot be found, with a shared Default instance and no
 * fields.
 */
namespace Dratanor.Oak.Core.Data.Errors
{
    public sealed class NamedRangeNotFoundErrorMessage : IDataErrorMessage
    {
        public readonly static NamedRangeNotFoundErrorMessage Default = new NamedRangeNotFoundErrorMessage();

        public NamedRangeNotFoundErrorMessage()
        {
        }
    }
}
