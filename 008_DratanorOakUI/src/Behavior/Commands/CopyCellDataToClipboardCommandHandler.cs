/*
 * Bundles a cell selection service, a clipboard data service and pipeline data; each must be
 * supplied at construction and is then exposed through a get-only property.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Selections.Services;

namespace Dratanor.Oak.UI.Behavior.Commands
{
	public class CopyCellDataToClipboardCommandHandler
	{
		public CopyCellDataToClipboardCommandHandler(
			CellSelectionService cellSelectionService,
			IClipboardDataService clipboardService,
			PipelineData data)
		{
			// Arguments are checked in order, so the ArgumentNullException names the first null
			// one.
			this.CellSelection = cellSelectionService ?? throw new System.ArgumentNullException(nameof(cellSelectionService));
			this.ClipboardService = clipboardService ?? throw new System.ArgumentNullException(nameof(clipboardService));
			this.Data = data ?? throw new System.ArgumentNullException(nameof(data));
		}

		public CellSelectionService CellSelection
		{
			get;
		}

		public IClipboardDataService ClipboardService
		{
			get;
		}

		public PipelineData Data
		{
			get;
		}
	}
}
