using System;
using Dratanor.Oak.Core;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    /// <summary>
    /// Decorator command that checks if we have a license before running the inner command.
    /// </summary>
    public class ActiveLicenseRepurposedOfficeCommandDecorator : IRepurposedOfficeCommand
    {
        private readonly IRepurposedOfficeCommand _innerCommand;
        private readonly IApplicationStateManager _licenseManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveLicenseRepurposedOfficeCommandDecorator"/> class.
        /// </summary>
        /// <param name="innerCommand">The command.</param>
        /// <param name="licenseManager">The license manager.</param>
        /// <exception cref="System.ArgumentNullException">
        /// command
        /// or
        /// licenseManager
        /// </exception>
        public ActiveLicenseRepurposedOfficeCommandDecorator(IRepurposedOfficeCommand innerCommand,
            IApplicationStateManager licenseManager)
        {
            _innerCommand = innerCommand ?? throw new ArgumentNullException(nameof(innerCommand));
            _licenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="cancelDefault">if set to <c>true</c> the 
        /// PowerPoint UI actions will be skipped.</param>
        public void Execute(out bool cancelDefault)
        {
            // Without a valid licence the inner command never runs and cancelDefault is false, so
            // the host's own action for the command still goes ahead.
            if (!_licenseManager.HasValidLicense())
            {
                cancelDefault = false;
                return;
            }

            // The inner command alone decides whether the host's default action is skipped.
            _innerCommand.Execute(out cancelDefault);
        }
    }
}
