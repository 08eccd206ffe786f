/*
 * A container with a settable refresh scroll command and an auto-scroll initialized callback.
 */
using System.Windows.Input;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IAutoScrollContainer
    {
        ICommand RefreshScrollCommand { get; set; }
        void OnAutoScrollBehaviorInitialized();
    }
}
