/*
 * Holds the two shapes whose positions are exchanged, and throws ArgumentNullException if either
 * is null.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using Dratanor.PowerPoint.Augmentation;

    using System;

    public class SwapShapesHistoryCommand 
    {
        public SwapShapesHistoryCommand(
            IObject firstShape,
            IObject secondShape)
        {
            this.FirstShape = firstShape ?? throw new ArgumentNullException(nameof(firstShape));
            this.SecondShape = secondShape ?? throw new ArgumentNullException(nameof(secondShape));
        }

        public IObject FirstShape { get; }

        public IObject SecondShape { get; }
    }
}
