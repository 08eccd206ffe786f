/*
 * Bundles the cell selection service, the clipboard data service and the pipeline data into one
 * read-only command object. The constructor throws on a null for any of the three, so code
 * handling the command can use all three getters without its own null checks.
 */
namespace Dratanor.Oak.UI.Behavior.Commands
{
    using System;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.IO;
    using Dratanor.Oak.Core.Selections.Services;

    public class CopyCellDataToClipboardCommand
    {
        public CopyCellDataToClipboardCommand(CellSelectionService cellSelectionService,
                                              IClipboardDataService clipboardService, PipelineData data)
        {
            CellSelection = cellSelectionService ?? throw new ArgumentNullException("cellSelectionService");
            ClipboardService = clipboardService ?? throw new ArgumentNullException("clipboardService");
            Data = data ?? throw new ArgumentNullException("data");
        }

        public CellSelectionService CellSelection { get; }

        public IClipboardDataService ClipboardService { get; }

        public PipelineData Data { get; }
    }
}
