/*
 * Copies a set of slide objects to the clipboard. The command carries the objects; the handler
 * maps each to its underlying shape, builds a shape range on the active slide from them, calls
 * Copy on it, and disposes the range afterwards.
 */
#region Using Directives

using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.PowerPoint.Augmentation;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Immutable message that holds the slide objects to copy.
    /// </summary>
    public sealed class CopySlideObjectsCommand
    {
        #region Constructors

        public CopySlideObjectsCommand(ImmutableArray<ISlideObject> slideObjects)
        {
            SlideObjects = slideObjects;
        }

        #endregion

        #region Properties

        public ImmutableArray<ISlideObject> SlideObjects { get; }

        #endregion
    }

    [VisualizeProgress]
    [TrackMetric("356799f9-e033-4a45-a78b-e6a127aff26e")]
    public sealed class CopySlideObjectsCommandHandler :
        ICommandHandler<CopySlideObjectsCommand, ICommandContext>
    {
        #region Fields

        private readonly IDocumentWindow _documentWindow;

        #endregion

        #region Constructors

        public CopySlideObjectsCommandHandler(
            IDocumentWindow documentWindow)
        {
            this._documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        #endregion

        #region Methods

        public void Execute(CopySlideObjectsCommand command, ICommandContext ctx)
        {
            var shapes = command.SlideObjects
                                .Select(x => x.Shape)
                                .ToImmutableArray();

            // With no active slide there is no shape collection to build a range from, so the copy
            // is skipped silently.
            if (this._documentWindow.ActiveSlide == null)
            {
                return;
            }

            // The range is disposed by the using block once Copy returns, even if Copy throws.
            using (var shapeRange = this._documentWindow.ActiveSlide.Shapes.Range(shapes))
            {
                shapeRange.Copy();
            }
        }

        #endregion

        #region Properties

        #endregion
    }
}
