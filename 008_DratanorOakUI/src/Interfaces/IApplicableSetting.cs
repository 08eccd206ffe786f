/*
 * A setting with an apply command, a CanApply flag and a SettingsChanged event.
 */
using Dratanor.Events;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IApplicableSetting
    {
        ICommand ApplyCommand { get; }
        bool CanApply { get; }
        IEvent<IApplicableSetting, System.EventArgs> SettingsChanged { get; }
    }
}
