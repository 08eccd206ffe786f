/*
 * Drives the license lifecycle through a finite state machine that starts in an unloaded state
 * built from this machine's fingerprint. Each public command wraps its arguments in a message and
 * passes it to the machine's Update. The machine then moves to its next ILicenseState, using a
 * LicenseEffectHandler built from the web API client, the environment, the global UI manager and
 * this manager. Every state the machine reports is paired with the state before it and re-raised
 * through StateChanged with this manager as sender. State always reads the machine's current
 * state, so no copy of it is cached here.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Licensing;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.Licensing.Models;
using Dratanor.StateMachine;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Manages the license state through a state machine.
    /// </summary>
    public sealed class LicenseManager : ILicenseManager
    {
        /// <summary>
        /// State machine.
        /// </summary>
        private readonly FiniteStateMachine<ILicenseState> _stateMachine;

        /// <summary>
        /// Listener.
        /// </summary>
        private EventListener _listener;

        /// <summary>
        /// Event source.
        /// </summary>
        private EventSource<ILicenseManager, StateChangedEventArgs<ILicenseState>> _stateChanged;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="environment">The enviroment.</param>
        /// <param name="webApiClient">Web Api.</param>
        /// <param name="globalUIManager">Global UI.</param>
        public LicenseManager(IEnvironment environment, IWebApiClient webApiClient, IGlobalUIManager globalUIManager)
        {
            // The fingerprint is read once, here, and only seeds the initial unloaded state.
            var fingerprint = environment.GetMachineFingerprint();
            // The handler is given this manager along with the services, so effects it runs can
            // call back into the manager that owns the machine.
            var effectHandler = new LicenseEffectHandler(webApiClient, environment, globalUIManager, this);
            // The machine must exist before the subscription below, because the handler lambda
            // reads _stateMachine.
            _stateMachine = new FiniteStateMachine<ILicenseState>(effectHandler, new UnloadedLicenseState(fingerprint));
            // The state machine reports each state; the event carries the state before it too.
            _stateMachine.StateChanged
                .WithPrevious((oldState, newState) => new StateChangedEventArgs<ILicenseState>(oldState, newState))
                .Subscribe(args => OnStateChanged(_stateMachine, args));
        }

        /// <summary>
        /// State.
        /// </summary>
        public ILicenseState State => _stateMachine.State;

        /// <summary>
        /// Invoked when State changes.
        /// </summary>
        public IEvent<ILicenseManager, StateChangedEventArgs<ILicenseState>> StateChanged => _stateChanged.Get();

        /// <summary>
        /// Handles the state machine changed event. 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The args.</param>
        private void OnStateChanged(FiniteStateMachine<ILicenseState> sender, StateChangedEventArgs<ILicenseState> args)
        {
            // Listeners get this manager as sender rather than the state machine passed in, so
            // they never need a reference to the machine.
            _stateChanged.Raise(this, args);
        }

        /// <summary>
        /// Signals that the user wants to cancel the login process. 
        /// </summary>
        public void Cancel()
        {
            // Cancel returns once Update has taken the message. Whether anything changes depends
            // on the machine's current state and its transitions.
            _stateMachine.Update(new CancelLicenseMessage());
        }

        /// <summary>
        /// This will check the state of the license when running online.
        /// </summary>
        public void CheckLicense()
        {
            _stateMachine.Update(new CheckLicenseMessage());
        }

        /// <summary>
        /// Clears license state.
        /// </summary>
        [Obsolete]
        public void Clear()
        {
            // Kept only to satisfy the interface: it always throws and never reaches the state
            // machine.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Loads the saved license file.
        /// </summary>
        public void Load()
        {
            // The license file is only read if this message is handled, so State stays unloaded
            // until Load is called.
            _stateMachine.Update(new LoadLicenseMessage());
        }

        /// <summary>
        /// Used in the event of only having a first and last name, but still needing to create a trial license.
        /// </summary>
        public void RegisterForTrial(string inputFirstName, string inputLastName)
        {
            // Both names go into the message as given; any validation of them is left to the
            // machine's transitions.
            _stateMachine.Update(new RegisterNameForTrialLicenseMessage(inputFirstName, inputLastName));
        }

        /// <summary>
        /// This will request an auto login through the website using email only.
        /// </summary>
        public void RequestAutoLogin(string emailAddress)
        {
            // Only the e-mail address goes to the machine, as a SetEmailAddressMessage; the
            // machine decides what happens next.
            _stateMachine.Update(new SetEmailAddressMessage(emailAddress));
        }

        /// <summary>
        /// Used in the event of a machine needing to load a new fingerprint from the website.
        /// </summary>
        public void UpdateFingerprint()
        {
            // Carries no data; the new fingerprint comes from whatever the machine's effects
            // fetch.
            _stateMachine.Update(new UpdateFingerprintMessage());
        }
    }
}
