using Dratanor.Library.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.UI.WindowOverlay;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
	/// <summary>
	/// Builds the operation type to handler table for one interface handler, using the window's
	/// command container and its overlay (with its panels and slide control).
	/// </summary>
	public interface IUIOperationHandlerConfigurationFactory
	{
		Dratanor.Library.Collections.TypeMapper<IUIOperationHandler> Create(UIHandler uiHandler, IStatefulCommandHandlerContainer commands, IOverlayUserInterface userInterface);
	}
}
