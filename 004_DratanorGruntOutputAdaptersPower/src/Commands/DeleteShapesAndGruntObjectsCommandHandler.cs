/*
 * Deletes native slide shapes and page objects in one command by delegating to two nested
 * commands. Shapes are removed only when a slide is supplied, while page-object deletion always
 * runs, even with an empty key list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public sealed class DeleteShapesAndGruntObjectsCommand
    {
        #region Constructors

        public DeleteShapesAndGruntObjectsCommand(
        Maybe<ISlide> slide,
            IEnumerable<IObject> shapes,
            IEnumerable<PageObjectKey> pageObjects)
        {
            // The slide is optional and not null-checked, while both sequences are required and
            // throw when null.
            Slide = slide;
            Shapes = shapes ?? throw new ArgumentNullException(nameof(shapes));
            PageObjects = pageObjects ?? throw new ArgumentNullException(nameof(pageObjects));
        }

        #endregion

        #region Properties

        public IEnumerable<PageObjectKey> PageObjects { get; }

        public IEnumerable<IObject> Shapes { get; }

        public Maybe<ISlide> Slide { get; }

        #endregion


    }

    [VisualizeProgress]
    [TrackMetric("fc7de929-0191-4c35-bb08-d4283acfe1a6")]
    public sealed class DeleteShapesAndGruntObjectsCommandHandler :
        ICommandHandler<DeleteShapesAndGruntObjectsCommand, ICommandContext>
    {
        #region Methods

        public void Execute(DeleteShapesAndGruntObjectsCommand command, ICommandContext ctx)
        {
            // Shapes are ignored when no slide is given, because the shape deletion needs a slide
            // to remove them from.
            if (command.Slide.HasValue)
            {
                ctx.Execute<DeleteShapesCommand>(new DeleteShapesCommand(command.Slide.Value,command.Shapes));
            }

            // Runs after shape deletion through the same context, so both deletions happen within
            // this one handler call.
            ctx.Execute<DeletePageObjectsCommand>(new DeletePageObjectsCommand(command.PageObjects));
        }

        #endregion

        #region Properties

        #endregion
    }
}
