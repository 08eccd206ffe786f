/*
 * Turns a configuration switch into a command evaluator. The constructor subscribes to the
 * switch's observable, and every value goes to OnIsEnabledChanged. That method updates the cached
 * flag that CanExecute returns, and it raises CanExecuteChanged only when the flag actually flips.
 * Dispose ends the subscription.
 */
using System;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    /// <summary>
    /// Enabled while the configuration's feature switch of the given key is on; a missing key
    /// counts as off.
    /// </summary>
    public sealed class ConfigurationEvaluator : ICommandEvaluator, IDisposable
    {
        private readonly IDisposable _subscription;

        public ConfigurationEvaluator(IConfiguration configuration, string key)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            _subscription = configuration.IsEnabledObservable(key).Subscribe(OnIsEnabledChanged);
        }

        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        public bool CanExecute() => _canExecute;

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private void OnIsEnabledChanged(bool isEnabled)
        {
            if (isEnabled != _canExecute)
            {
                _canExecute = isEnabled;
                _canExecuteChanged.Raise(this, EventArgs.Empty);
            }
        }

        private EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
        /// <summary>
        /// Starts as false, so a first value of true raises CanExecuteChanged and a first false
        /// does not.
        /// </summary>
        private bool _canExecute;
    }
}
