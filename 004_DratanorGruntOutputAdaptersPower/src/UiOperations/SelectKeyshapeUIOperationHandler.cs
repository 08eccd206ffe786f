/*
 * Handles a key shape request by handing its candidates and callback to the slide interface
 * control, which begins the selection.
 */
using System;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UiOperations
{
	public class SelectKeyshapeUIOperationHandler : IUIOperationHandler
	{
		private readonly SlideInterfaceControl _slideInterfaceControl;

		public SelectKeyshapeUIOperationHandler( SlideInterfaceControl slideInterfaceControl )
		{
			_slideInterfaceControl = slideInterfaceControl ?? throw new ArgumentNullException( nameof( slideInterfaceControl ) );
		}

		public void Handle( IUIOperation uiOperation )
		{
			// This direct cast means any IUIOperation other than SelectKeyshapeUIOperation throws
			// InvalidCastException instead of being ignored.
			var selectKeyshapeUIOperation = ( SelectKeyshapeUIOperation )uiOperation;

			_slideInterfaceControl.BeginSelectKeyShape(
				selectKeyshapeUIOperation.CandidatePositions,
				selectKeyshapeUIOperation.Action );
		}
	}
}
