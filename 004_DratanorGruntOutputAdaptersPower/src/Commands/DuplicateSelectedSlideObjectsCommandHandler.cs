/*
 * Turns the current slide selection into a duplication request. The handler reads the selections
 * from the slide interface model rather than from its command's SlideObjects. When at least one
 * object is selected, it converts each to a bounds representation with fixed arguments of 12 and
 * 12 plus the configuration. It then executes a DuplicateSlideObjectsCommand carrying them through
 * the same context.
 */
#region Using Directives

using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Analytics;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.UI.Controls;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Immutable message holding slide objects; its handler does not read them.
    /// </summary>
    public sealed class DuplicateSelectedSlideObjectsCommand
    {
        #region Constructors

        public DuplicateSelectedSlideObjectsCommand(ImmutableArray<ISlideObject> slideObjects)
        {
            SlideObjects = slideObjects;
        }

        #endregion

        #region Properties

        public ImmutableArray<ISlideObject> SlideObjects { get; }

        #endregion
    }

    [VisualizeProgress]
    [TrackMetric("33b1d988-a6b7-4d05-9daa-cfebd0e216e2")]
    public sealed class DuplicateSelectedSlideObjectsCommandHandler :
        ICommandHandler<DuplicateSelectedSlideObjectsCommand, ICommandContext>
    {
        #region Fields

        private readonly IConfiguration _configuration;
        private readonly ISlideInterfaceModel _slideInterfaceModel;

        #endregion

        #region Constructors

        public DuplicateSelectedSlideObjectsCommandHandler(
            IConfiguration configuration,
            ISlideInterfaceModel slideInterfaceModel)
        {
            this._configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this._slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Result order follows selection order, and every object gets the same arguments, so three
        /// selected objects give three representations, each built with 12d, 12d and the
        /// configuration.
        /// </summary>
        private ImmutableArray<IBoundsRepresentation> ToBoundsRepresentation(
            ImmutableArray<ISlideObject> selections) =>
            selections
                .Select(s => s.ToBoundsRepresentation(12d, 12d, this._configuration))
                .ToImmutableArray();

        public void Execute(DuplicateSelectedSlideObjectsCommand command, ICommandContext ctx)
        {
            // The selections are snapshotted once, so the length check and the conversion see the
            // same set.
            var input = this._slideInterfaceModel.Selections.ToImmutableArray();
            // An empty selection ends the command without issuing a duplication.
            if (input.Length < 1)
                return;
            var newCommand = new DuplicateSlideObjectsCommand(this.ToBoundsRepresentation(input));
            ctx.Execute(newCommand);
        }

        #endregion

        #region Properties

        #endregion
    }

    /// <summary>
    /// Message executed by the handler above, with one bounds representation per selected object.
    /// </summary>
    public sealed class DuplicateSlideObjectsCommand
    {
        #region Constructors

        public DuplicateSlideObjectsCommand(ImmutableArray<IBoundsRepresentation> input)
        {
            Input = input;
        }

        #endregion

        public ImmutableArray<IBoundsRepresentation> Input { get; }
    }
}
