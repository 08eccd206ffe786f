/*
 * Receives binding error messages as plain strings.
 */
namespace Dratanor.Oak.UI
{
    public interface IBindingErrorHandler
    {
        void Handle(string message);
    }
}
