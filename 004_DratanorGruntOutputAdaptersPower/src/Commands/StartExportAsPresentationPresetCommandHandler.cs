using System;
using System.Collections.Immutable;
using System.IO;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The export menu's "Presentation": saves a copy of the whole presentation beside the open
    /// one, as SendAsPresentationPresetCommandHandler mails it. The export refuses a copy that
    /// would overwrite the open presentation, so the copy is named as ExportHelper names a copy of
    /// the whole presentation, with " (copy)".
    /// </summary>
    public sealed class StartExportAsPresentationPresetCommandHandler : ICommandHandler<StartExportAsPresentationPresetCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        public StartExportAsPresentationPresetCommandHandler(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(StartExportAsPresentationPresetCommand command, ICommandContext ctx)
        {
            var fullName = _documentWindow.Presentation.FullName;

            ctx.Execute(new ExportCommand(
                Path.GetFileNameWithoutExtension(fullName) + " (copy)",
                Path.GetDirectoryName(fullName),
                ImmutableHashSet<Int32>.Empty,
                ExportType.File,
                ExportFormat.PowerPoint,
                BakeSettings.NoChange));
        }
    }
}
