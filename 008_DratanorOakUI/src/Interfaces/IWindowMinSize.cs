/*
 * A viewable type that returns its minimum window size as a tuple, height first and then width.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IWindowMinSize: IViewable
    {
        (double height, double width) WindowMinSize();
    }
}
