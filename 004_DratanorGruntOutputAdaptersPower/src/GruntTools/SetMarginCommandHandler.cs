/*
 * Writes one margin option to every text frame in the current selection. Execute gets the frames
 * from the selection and returns at once if there are none. Otherwise it sets the left, top, right
 * and bottom margins of each frame's TextFrame2 from the command's IMarginOption.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    [TrackMetric("b8dd4a7e-60a8-4cfb-a4c5-a8ea4bf6a00c")]
    public sealed class SetMarginCommandHandler : ICommandHandler<SetMarginCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        public SetMarginCommandHandler(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(SetMarginCommand command, ICommandContext ctx)
        {
            var marginPreset = command.Margin;
            var textFrames =_documentWindow.Selection.GetSelectedTextFrames();
            if (textFrames.Length < 1)
            {
                return;
            }

            foreach (var shape in textFrames)
            {
                // The option holds doubles but the TextFrame2 margins are floats, so each value is
                // cast; for Narrow, 3.60 goes in as its nearest float.
                shape.TextFrame2.MarginLeft = (float)marginPreset.Left;
                shape.TextFrame2.MarginTop = (float)marginPreset.Top;
                shape.TextFrame2.MarginRight = (float)marginPreset.Right;
                shape.TextFrame2.MarginBottom = (float)marginPreset.Bottom;
            }
        }
    }
}
