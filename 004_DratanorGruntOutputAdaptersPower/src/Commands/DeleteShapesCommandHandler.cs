/*
 * Removes a set of shapes from a given slide. The command requires a non-null slide and sequence,
 * and the handler ensures a history step before removing the shapes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public sealed class DeleteShapesCommand
    {
        #region Constructors

        public DeleteShapesCommand(
            ISlide slide,
            IEnumerable<IObject> shapes)
        {
            Slide = slide ?? throw new ArgumentNullException(nameof(slide));
            Shapes = shapes ?? throw new ArgumentNullException(nameof(shapes));
        }

        #endregion

        #region Properties

        public IEnumerable<IObject> Shapes { get; }

        public ISlide Slide { get; }

        #endregion
    }

    public sealed class DeleteShapesCommandHandler :
        ICommandHandler<DeleteShapesCommand, ICommandContext>
    {
        #region Methods

        public void Execute(DeleteShapesCommand command, ICommandContext ctx)
        {
            // Ensured before the slide changes, so the removal belongs to a history step.
            ctx.EnsureHistoryStep();

            var slide = command.Slide;
            // The sequence is materialized once into an array and passed to a single Remove call.
            var shapes = command.Shapes.ToArray();
            slide.Shapes.Remove(shapes);
        }

        #endregion

        #region Properties

        #endregion
    }
}
