/*
 * Declares a license manager whose ILicenseState is read through State and reported through a
 * StateChanged event. Alongside these it offers void operations for loading, checking, trial
 * registration and related actions.
 */
using Dratanor.Events;
using Dratanor.Oak.Core.Licensing;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core
{
    public interface ILicenseManager
    {
        ILicenseState State { get; }
        void Cancel();
        void CheckLicense();
        void Clear();
        void Load();
        void RegisterForTrial(string inputFirstName, string inputLastName);
        void RequestAutoLogin(string emailAddress);
        void UpdateFingerprint();
        IEvent<ILicenseManager, StateChangedEventArgs<ILicenseState>> StateChanged { get; }
    }
}
