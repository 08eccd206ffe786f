/*
 * Marker operation with no data; its type maps to PasteNativeUIOperationHandler.
 */
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
	public sealed class PasteNativeUIOperation : IUIOperation
	{
		public PasteNativeUIOperation()
		{
		}
	}
}
