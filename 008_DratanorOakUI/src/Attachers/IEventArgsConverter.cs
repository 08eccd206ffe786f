/*
 * Turns an event argument object into another value, taking an extra parameter.
 */
namespace Dratanor.Oak.UI.Attachers
{
    public interface IEventArgsConverter
    {
        object Convert(object value, object parameter);
    }
}
