/*
 * Owns the application's finite state machine and exposes its states as observable streams. Each
 * public command forwards one message to the machine's Update, and a one-minute timer also sends a
 * time-based license message. Each new machine state is paired with the state before it in a
 * BehaviorSubject. One branch of that subject republishes the current state, and another emits a
 * UI operation only when the view changes. Dispose detaches the subscriptions made in the
 * constructor, including the timer.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Foundation;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.StateMachine;
using System.Collections.Immutable;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    public sealed class ApplicationStateManager : IApplicationStateManager, IDisposable
    {
        private static readonly ApplicationState s_initialState;
        private static readonly Version s_version;
    
        /// <summary>
        /// The seed lasts only until the constructor subscribes this subject to the tuple stream,
        /// because the tuple subject replays its current value to each new subscriber.
        /// </summary>
        private readonly BehaviorSubject<ApplicationState> _stateChanged = new BehaviorSubject<ApplicationState>(s_initialState);
        /// <summary>
        /// Starts with null, so a new subscriber first receives null before any real UI operation.
        /// </summary>
        private readonly BehaviorSubject<ApplicationStateUiOperation> _uiStateChanged = new BehaviorSubject<ApplicationStateUiOperation>(null);
        /// <summary>
        /// Holds the latest pair of previous and current machine states, and both derived streams
        /// read from it.
        /// </summary>
        private readonly BehaviorSubject<(ApplicationState Previous, ApplicationState Current)> _currentStateTuple;
        private readonly FiniteStateMachine<ApplicationState> _stateMachine;
        private readonly IDisposable _subscription;
    
        static ApplicationStateManager()
        {
            s_version = new Version(20, 19, 35, 0);
            
            // The Version parts map onto AppVersion as major 20, minor 19, an empty string, build
            // 35 and revision 0.
            s_initialState = ApplicationState.Create(
                ApplicationStateProgress.Loading,
                "fingerprint",
                Dratanor.Oak.Core.StateMachine.Models.VersionStates.VersionState.Create(
                    new AppVersion(s_version.Major, s_version.Minor, string.Empty, s_version.Build, s_version.Revision),
                    default(Dratanor.Oak.Core.StateMachine.Models.ArchitectureType),
                    ReleaseTrackType.Early,
                    ReleaseTrackGroupPolicy.None,
                    default(InstallerVariant),
                    UpdateStrategy.Disabled),
                new NoUserLicenseState(),
                UserGuideState.Empty,
                ApplicationUiState.Empty);
        }
    
        public ApplicationStateManager(
            IStateMachineEffectHandler<ApplicationState> effectHandler,
            IEnvironment environment,
            ITimerFactory timerFactory)
        {
            string fingerprint = environment.GetMachineFingerprint();
            ReleaseTrackGroupPolicy releaseTrackPolicy = ReleaseTrackGroupPolicy.None;

            // The starting state comes from the environment: machine fingerprint, installed
            // version, architecture, release track, installer variant and whether updates are
            // allowed. The group policy is fixed at None.
            var initialState = ApplicationState.Create(
                fingerprint,
                environment.GetCurrentVersion(),
                environment.Architecture,
                environment.GetReleaseTrack(),
                releaseTrackPolicy,
                environment.InstallerVariant,
                environment.AllowUpdates);

            _stateMachine = new FiniteStateMachine<ApplicationState>(
                effectHandler,
                initialState);

            // Both members start as the same state, so the first pair has equal views and the UI
            // branch emits nothing for it.
            _currentStateTuple = new BehaviorSubject<(ApplicationState Previous, ApplicationState Current)>((_stateMachine.State, _stateMachine.State));

            // Order matters here. The two subscribers of _currentStateTuple are attached before
            // the machine's StateChanged feed, so they get the seed pair first and then every
            // later pair.
            _subscription = StableCompositeDisposable.Create(
                _currentStateTuple
                    .Where(x => !x.Previous.Ui.View.Equals(x.Current.Ui.View))
                    .Select(x => new ApplicationStateUiOperation(x.Current.Ui.View, _stateMachine.Update))
                    .Subscribe(_uiStateChanged),
                _currentStateTuple
                    .Select(x => x.Current)
                    .Subscribe(_stateChanged),
                _stateMachine.StateChanged
                    .Select(x => (_currentStateTuple.Value.Current, x))
                    .Subscribe(_currentStateTuple),
                timerFactory.CreateTimer(TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1))
                    .Subscribe(_ => OnTimerCheckVersion()));
        }

        /// <summary>
        /// Sends the current UTC time to the machine as a TimeLicenseMessage. Any exception is
        /// logged instead of being thrown back into the timer subscription.
        /// </summary>
        private void OnTimerCheckVersion()
        {
            try
            {
                _stateMachine.Update(new TimeLicenseMessage(DateTime.UtcNow));
            }
            catch (Exception e)
            {
                Logger.Log(e);
            }
        }

        /// <summary>
        /// AsObservable hides the subjects, so callers can subscribe but cannot push values.
        /// </summary>
        public IObservable<ApplicationState> StateChanged => _stateChanged.AsObservable();
        /// <summary>
        /// Read straight from the machine, not from the subjects.
        /// </summary>
        public ApplicationState State => _stateMachine.State;
        public IObservable<ApplicationStateUiOperation> UiStateChanged => _uiStateChanged.AsObservable();

        private static void DebugDumpState(ApplicationState state)
        {
            // Serializes the state to indented JSON, with Maybe values written by MaybeConverter.
            JsonConvert.SerializeObject(
                state,
                new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    Converters =
                    {
                        new MaybeConverter()
                    }
                });
        }

        /// <summary>
        /// Each command below only wraps its arguments in one message and passes it to Update. The
        /// resulting state arrives through StateChanged.
        /// </summary>
        public void Cancel()
        {
            _stateMachine.Update(new ResetLicenseMessage());
        }

        public void CheckLicense()
        {
            _stateMachine.Update(new CheckLicenseMessage());
        }

        public void CheckVersion()
        {
            _stateMachine.Update(new CheckVersionMessage());
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public AppVersion GetVersion()
        {
            // The version of the current machine state, not s_version.
            return State.Version.Current;
        }

        public void Load()
        {
            _stateMachine.Update(new LoadLicenseMessage());
        }

        public void RegisterAccountWithLicense(string inputFirstName, string inputLastName)
        {
            _stateMachine.Update(new RegisterForTrialMessage(inputFirstName, inputLastName));
        }

        public void RequestAutoLogin(string emailAddress)
        {
            _stateMachine.Update(new SetEmailAddressMessage(emailAddress));
        }

        public void RequestMsssoLogin(string emailAddress, string firstName, string lastName, string accessToken)
        {
            // The fingerprint is taken from the state that is current at the time of the call.
            _stateMachine.Update(new SetMicrosoftLoginResponseMessage(emailAddress, firstName, lastName, accessToken, State.Fingerprint));
        }

        public void ResendAutoLogin()
        {
            _stateMachine.Update(new ResendAutoLoginMessage());
        }

        public void SetReleaseTrack(ReleaseTrackType value)
        {
            _stateMachine.Update(new SetReleaseTrackMessage(value));
        }

        public void ShowUpdateInformationDialog()
        {
            _stateMachine.Update(new ShowUpdateInformationMessage());
        }

        public void StartTrial()
        {
            _stateMachine.Update(new StartTrialMessage());
        }

        public void Trigger(ActionMetricTrigger trigger, DateTime timestamp, IImmutableDictionary<string, string> triggerValues)
        {
            _stateMachine.Update(new TriggerEventMessage(trigger, timestamp, triggerValues));
        }

        public void UpdateFingerprint()
        {
            _stateMachine.Update(new UpdateFingerprintMessage());
        }

        public void UpdateVersion()
        {
            _stateMachine.Update(new UpdateVersionMessage());
        }
        
        /// <summary>
        /// A write-only JSON converter for Maybe&lt;&gt; values: empty ones become null, and the
        /// others are replaced by their Value.
        /// </summary>
        private class MaybeConverter : JsonConverter
        {
        
            public override bool CanConvert(Type objectType)
            {
                // Non-generic types are rejected first, because GetGenericTypeDefinition throws
                // for them.
                if (!objectType.IsGenericType)
                {
                    return false;
                }
                return objectType.GetGenericTypeDefinition() == typeof (Maybe<>);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Reading is not supported, so the converter serves output only.
                throw new NotSupportedException();
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Emptiness is judged by the ToString text: a value whose text is exactly "Empty"
                // is written as JSON null.
                if (value.ToString() == "Empty")
                {
                    writer.WriteNull();
                    return;
                }

                // Value is read through reflection because the type argument is known only at run
                // time. JToken.FromObject then converts it with a default serializer, not the one
                // passed to WriteJson.
                var propertyInfo = value.GetType().GetProperty(nameof(Maybe<object>.Value));
                var propertyValue = propertyInfo.GetValue(value);
                var jToken = Newtonsoft.Json.Linq.JToken.FromObject(propertyValue);
                
                jToken.WriteTo(writer);
            }
        }
    }
}
