/*
 * Resizes the current selection to match a reference rectangle and commits the result as one
 * SetBoundsCommand. The reference is usually the selection's reference object. It becomes the
 * whole slide when Ctrl is held or exactly one object is selected, and in that case the resized
 * bounds are also aligned to the slide's top and/or left edge. Execution stops early when nothing
 * is selected, or when several objects are selected and none is the reference object.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    [TrackMetric("90efada6-fb02-4e19-bc6f-ce3a9db3de1a")]
    public sealed class SameSizeCommandHandler : ICommandHandler<SameSizeCommand, ICommandContext>
    {
        public SameSizeCommandHandler(
            IConfiguration configuration, 
            ISlideInterfaceModel slideInterfaceModel,
            IDocumentWindow documentWindow)
        {
            _configuration = configuration ??
                             throw new ArgumentNullException( nameof( configuration ) );
            _slideInterfaceModel = slideInterfaceModel ??
                                   throw new ArgumentNullException( nameof( slideInterfaceModel ) );
            _documentWindow = documentWindow ??
                throw new ArgumentNullException( nameof( documentWindow ) );
        }

        public void Execute(SameSizeCommand command, ICommandContext ctx)
        {
            var option = command.SizeFlag;
            var selectedObjecs = _slideInterfaceModel.Selections;
            var slideObjects = ImmutableArray.ToImmutableArray( selectedObjecs );
            var pageSetup = _documentWindow.Presentation.PageSetup;

            // Holding Ctrl when the command runs, or selecting exactly one object, switches the
            // reference to the slide rectangle.
            bool noSelectionLogic = ModifierKey.GetCurrent().IsCtrl || slideObjects.Length == 1;

            if (slideObjects.Length < 1)
            {
                return;
            }

            if (!noSelectionLogic)
            {
                // Only the non-Ctrl, multi-object path needs a reference object; without one the
                // command returns and nothing changes.
                if (!selectedObjecs.ReferenceObject.HasValue)
                {
                    return;
                }
            }

            var reference = noSelectionLogic
                ? new Library.Geometry.Rectangle( 0, 0, pageSetup.SlideWidth, pageSetup.SlideHeight )
                : selectedObjecs.ReferenceObject.Value.BoundingBox.ToRectangle();

            var representations = slideObjects.ToBoundsRepresentation( _configuration );

            var resizedRepresentations = new ShapeSizingService().Resize( 
                representations, reference, option );

            // In slide mode the resized bounds are moved onto the slide edges: Top for height,
            // Left for width. With both flags, both alignments run in turn, so a Same Size result
            // is anchored at the slide's top-left corner.
            if (noSelectionLogic)
            {
                var alignmentService = new IndividualAlignmentService();

                if (option.HasFlag( SizeFlag.Height ))
                {
                    resizedRepresentations = alignmentService.Align(
                        reference, resizedRepresentations, AlignmentAnchor.Top );
                }

                if (option.HasFlag( SizeFlag.Width ))
                {
                    resizedRepresentations = alignmentService.Align(
                        reference, resizedRepresentations, AlignmentAnchor.Left );
                }
            }

            // All new bounds are applied through the context as a single command.
            ctx.Execute( new SetBoundsCommand( resizedRepresentations ) );
        }

        private readonly IConfiguration _configuration;
        private readonly IDocumentWindow _documentWindow;
        private readonly ISlideInterfaceModel _slideInterfaceModel;
    }
}
