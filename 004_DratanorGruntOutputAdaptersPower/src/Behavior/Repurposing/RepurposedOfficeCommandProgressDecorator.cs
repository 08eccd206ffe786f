using System;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    /// <summary>
    /// Command to run with a decorating progress recorder
    /// </summary>
    public class RepurposedOfficeCommandProgressDecorator : IRepurposedOfficeCommand
    {
        private readonly IRepurposedOfficeCommand _innerCommand;
        private readonly IProgressRecorder _progressRecorder;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepurposedOfficeCommandProgressDecorator"/> class.
        /// </summary>
        /// <param name="innerCommand">The command to execute.</param>
        /// <param name="progressRecorder">The progress recorder.</param>
        /// <exception cref="ArgumentNullException">
        /// command
        /// or
        /// progressRecorder
        /// </exception>
        public RepurposedOfficeCommandProgressDecorator(IRepurposedOfficeCommand innerCommand,
            IProgressRecorder progressRecorder)
        {
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
            _innerCommand = innerCommand ?? throw new ArgumentNullException(nameof(innerCommand));
        }
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="cancelDefault">if set to <c>true</c> the 
        /// PowerPoint UI actions will be skipped.</param>
        public void Execute(out bool cancelDefault)
        {
            // The recording is disposed even if the inner command throws. cancelDefault is then
            // never returned to the caller.
            using (_progressRecorder.Record())
            {
                _innerCommand.Execute(out cancelDefault);
            }
        }
    }
}
