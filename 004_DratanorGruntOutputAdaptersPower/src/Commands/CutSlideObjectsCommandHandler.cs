/*
 * Cuts a set of slide objects to the clipboard. The command carries the objects; the handler maps
 * each to its underlying shape, builds a shape range on the active slide from them, calls Cut on
 * it, and disposes the range afterwards.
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
    /// Immutable message that holds the slide objects to cut.
    /// </summary>
    public sealed class CutSlideObjectsCommand
    {
        #region Constructors

        public CutSlideObjectsCommand(ImmutableArray<ISlideObject> slideObjects)
        {
            SlideObjects = slideObjects;
        }

        #endregion

        #region Properties

        public ImmutableArray<ISlideObject> SlideObjects { get; }

        #endregion
    }

    [VisualizeProgress]
    [TrackMetric("4d5f6c7e-190d-47c2-976e-dcbc190dc412")]
    public sealed class CutSlideObjectsCommandHandler :
        ICommandHandler<CutSlideObjectsCommand, ICommandContext>
    {
        #region Fields

        private readonly IDocumentWindow _documentWindow;

        #endregion

        #region Constructors

        public CutSlideObjectsCommandHandler(
            IDocumentWindow documentWindow)
        {
            this._documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        #endregion

        #region Methods

        public void Execute(CutSlideObjectsCommand command, ICommandContext ctx)
        {
            var shapes = command.SlideObjects
                                .Select(x => x.Shape)
                                .ToImmutableArray();

            // With no active slide there is no shape collection to build a range from, so the cut
            // is skipped silently.
            if (this._documentWindow.ActiveSlide == null)
            {
                return;
            }

            // The range is disposed by the using block once Cut returns, even if Cut throws.
            using (var shapeRange = this._documentWindow.ActiveSlide.Shapes.Range(shapes))
            {
                shapeRange.Cut();
            }
        }

        #endregion

        #region Properties

        #endregion
    }
}
