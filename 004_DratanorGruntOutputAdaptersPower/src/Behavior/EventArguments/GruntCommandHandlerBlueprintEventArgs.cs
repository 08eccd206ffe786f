namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.EventArguments
{
    using Dratanor.Oak.Core.Behavior;
    using System;

    /// <summary>
    /// Delegates method for GruntCommandHandlerBlueprint events
    /// </summary>
    public class GruntCommandHandlerBlueprintEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GruntCommandHandlerBlueprintEventArgs"/> class
        /// </summary>
        /// <param name="blueprint">The blueprint</param>
        public GruntCommandHandlerBlueprintEventArgs(ICommandHandlerBlueprint blueprint)
        {
            // Subscribers may read the blueprint without checking it for null.
            this.Blueprint = blueprint ?? throw new ArgumentNullException(nameof(blueprint));
        }

        /// <summary>
        /// The blueprint
        /// </summary>
        public ICommandHandlerBlueprint Blueprint { get; }
    }
}
