using Dratanor.Analytics;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.ViewModels;
using System;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// A command that starts the edit dimensions experience.
    /// </summary>
    public sealed class StartEditDimensionsCommand
    {
        /// <summary>
        /// Create a new <see cref="StartEditDimensionsCommand"/>.
        /// </summary>
        /// <param name="pageObjectKey">The target <see cref="PageObjectKey"/>.</param>
        /// <param name="direction">The target <see cref="DimensionDirection"/>.</param>
        public StartEditDimensionsCommand(PageObjectKey pageObjectKey, DimensionDirection direction)
        {
            this.PageObjectKey = pageObjectKey;
            this.Direction = direction;
        }

        /// <summary>
        /// The target <see cref="DimensionDirection"/>.
        /// </summary>
        public DimensionDirection Direction { get; }

        /// <summary>
        /// The target <see cref="PageObjectKey"/>.
        /// </summary>
        public PageObjectKey PageObjectKey { get; }
    }

    /// <summary>
    /// A command that starts the edit dimensions experience.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("f4063d23-5814-4e22-b47d-3f4b1bac8c35")]
    public sealed class StartEditDimensionsCommandHandler : ICommandHandler<StartEditDimensionsCommand, ICommandContext>
    {
        /// <summary>
        /// Shared start of the context identifiers from GeneratePrefix. The floating operation
        /// keeps editors distinct by this identifier.
        /// </summary>
        private static readonly string s_contextIdentifierPrefix = "EditDimension";

        /// <inheritdoc/>
        public void Execute(StartEditDimensionsCommand command, ICommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The pipeline is needed only so the removal trigger can observe the page object
            // disappearing from the document.
            var uiManager = ctx.Window.UIManager;
            var pipeline = uiManager.Session.Pipeline;
            var pageObjectKey = command.PageObjectKey;
            var prefix = GeneratePrefix(command.Direction);
            IUIMetaData metaData = GenerateMetaData(command.Direction);

            // Either trigger fires when the table is deselected or removed from the document. It
            // is handed to the view model, which can then react once the table it edits is gone.
            var trigger = new CompositeEnvironmentTrigger(
                new PageObjectDeselectedEnvironmentTrigger(pageObjectKey, uiManager.SharedSelectionState.Dynamic.PageObjects),
                new PageObjectRemovedEnvironmentTrigger(pipeline, pageObjectKey));

            // DistinctByContextIdentifier keys the editor on the prefix. Rows and columns get
            // different identifiers ("EditDimension-rows" and "EditDimension-columns"), so they
            // count as separate contexts. The prefix does not include the page object key, so two
            // tables with the same direction share one identifier.
            var operation = new UIFloatingOperation(
                FloatingContextKind.DistinctByContextIdentifier,
                FloatingEditorPositionContext.MousePositionInstance,
                PinnableState.Unpinnable,
                new UIOperationContentCreator(() => new EditDimensionStructureVM(pageObjectKey, command.Direction, metaData, uiManager, trigger), prefix));

            uiManager.Execute(operation);
        }

        /// <summary>
        /// Generates a <see cref="IUIMetaData"/> for the given <see cref="DimensionDirection"/>.
        /// </summary>
        /// <param name="direction">A <see cref="DimensionDirection"/>.</param>
        /// <returns>A <see cref="IUIMetaData"/>.</returns>
        /// <exception cref="NotSupportedException">When <paramref name="direction"/> is unsupported.</exception>
        public static IUIMetaData GenerateMetaData(DimensionDirection direction)
        {
            // Only rows and columns are supported. GeneratePrefix follows the same rule, so a new
            // direction must be added to both methods.
            switch (direction)
            {
                case DimensionDirection.Row:
                    return new ManualMetaData("Edit rows", Library.Meta.AbstractIcons.Structure);
                case DimensionDirection.Column:
                    return new ManualMetaData("Edit columns", Library.Meta.AbstractIcons.Structure);
            }

            throw new NotSupportedException(String.Format("Unsupported direction: {0}", direction));
        }

        /// <summary>
        /// Generates a string prefix for the given <see cref="DimensionDirection"/>.
        /// </summary>
        /// <param name="direction">A <see cref="DimensionDirection"/>.</param>
        /// <returns>A string prefix.</returns>
        /// <exception cref="NotSupportedException">When <paramref name="direction"/> is unsupported.</exception>
        public static string GeneratePrefix(DimensionDirection direction)
        {
            switch (direction)
            {
                case DimensionDirection.Row:
                    return s_contextIdentifierPrefix + "-rows";

                case DimensionDirection.Column:
                    return s_contextIdentifierPrefix + "-columns";
            }

            throw new NotSupportedException(String.Format("Unsupported direction: {0}", direction));
        }
    }
}
