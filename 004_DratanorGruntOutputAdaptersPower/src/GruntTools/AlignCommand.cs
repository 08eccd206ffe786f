namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    using Analytics;
    using Oak.Core.Behavior;
    using Oak.Core.Configuration;
    using Foundation;
    using Input;
    using Library.Extensions;
    using Library.Geometry;
    using Oak.UI.Controls;
    using Dratanor.PowerPoint.Augmentation;
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using UI.Interaction;
    using Commands;
    using Dratanor.Analytics;

    /// <summary>
    ///     A command to align selected objects as a group or individually.
    /// </summary>
    public sealed class AlignCommand
    {
        /// <summary>
        ///     Instantiate <see cref="AlignCommand" />.
        /// </summary>
        /// <param name="alignment">Alignment to be done relative to their common reference shape.</param>
        internal AlignCommand(
            AlignmentAnchor alignment)
        {
            Alignment = alignment;
        }

        /// <summary>
        ///     Alignment to be done relative to their common reference shape.
        /// </summary>
        public AlignmentAnchor Alignment { get; }
    }

    /// <summary>
    ///     A handler for the <see cref="AlignCommand" />.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("5ec1530e-3476-4ae9-bfb8-6d03808543b9")]
    public sealed class AlignCommandHandler : ICommandHandler<AlignCommand, ICommandContext>
    {
        readonly IConfiguration _configuration;
        readonly IDocumentWindow _documentWindow;
        readonly ISlideInterfaceModel _slideInterfaceModel;

        /// <summary>
        ///     Instantiate <see cref="AlignCommandHandler" />.
        /// </summary>
        public AlignCommandHandler(IConfiguration configuration,
            ISlideInterfaceModel slideInterfaceModel,
            IDocumentWindow documentWindow)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// A single item or a pressed Ctrl aligns to the whole slide at origin zero; otherwise the
        /// reference object is used, or, failing that, the union of all item bounds.
        /// </summary>
        Rectangle CalculateReferenceBounds(ImmutableArray<IBoundsRepresentation> items,
            Maybe<IBoundsRepresentation> referenceObject,
            IPageSetup pageSetup,
            bool isCtrl)
        {
            if (items.Length == 1 || isCtrl)
            {
                var height = pageSetup.SlideHeight;
                var width = pageSetup.SlideWidth;
                return new Rectangle(0.0, 0.0, width, height);
            }

            if (referenceObject.HasValue)
            {
                return referenceObject.Value.Bounds;
            }
            // Aggregate is safe here because two or more items reach this line.
            return items.Select(i => i.Bounds)
                .Aggregate((a, b) => a.Inflate(b));
        }


        public void Execute(AlignCommand command, ICommandContext commandContext)
        {
            var selection = _slideInterfaceModel.Selections;

            var selectedObjects = selection
                .ToImmutableArray<ISlideObject>();

            // An empty selection does nothing.
            if (selectedObjects.Length < 1)
            {
                return;
            }

            var alignmentAnchor = command.Alignment;
            // Ctrl is read at execution time, so holding it while clicking changes both the
            // reference and the service.
            var isCtrl = ModifierKey.GetCurrent().IsCtrl;

            var referenceObject = selection.ReferenceObject.ToBoundsElement(_configuration);
            var slideObjects = selectedObjects.ToBoundsRepresentation(_configuration);

            // referenceBounds is object aligned to when referenceObject is not set to Slide.
            // 1. in case of either only one selected item OR Ctrl key is pressed, set slide dimension as bounds.
            // 2. else there can be other dynamically calculated values.
            var referenceBounds = CalculateReferenceBounds(slideObjects, referenceObject, _documentWindow.Presentation.PageSetup, isCtrl);

            // Group alignment moves the selection as a unit against the slide and needs more than
            // one object and Ctrl; everything else is aligned item by item.
            IAlignmentService alignService =
                slideObjects.Length > 1 && isCtrl
                    ? new GroupAlignmentService()
                    : new IndividualAlignmentService();

            var result = alignService.Align(referenceBounds, slideObjects, alignmentAnchor);
            var setBoundsCommand = new SetBoundsCommand(result);
            commandContext.Execute(setBoundsCommand);
        }
    }
}
