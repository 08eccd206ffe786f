namespace Dratanor.Oak.UI.ViewModels
{
    using System.Collections.Immutable;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Input;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.IO;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Theming;

    /// <summary>
    /// The data sheet editor as the data table editor command opens it, over the window's pipelines
    /// and commands; a table's rows and columns come in its data's own order.
    /// </summary>
    public sealed class DataTableEditor2VM : DataTableEditorVM
    {
        public DataTableEditor2VM(IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline,
            IClipboardDataService clipboardDataService, IFontRepository fontRepository, IHotkeyListener hotkeyListener, PageObjectKey pageObjectKey,
            ImmutableArray<CellDataKey> selectedCells, IColorSwatchSource colors)
            : base(projectPipeline, commands, selectionPipeline, clipboardDataService, fontRepository, hotkeyListener, pageObjectKey,
                selectedCells, colors, useOrderDecorator: false)
        {
        }
    }
}
