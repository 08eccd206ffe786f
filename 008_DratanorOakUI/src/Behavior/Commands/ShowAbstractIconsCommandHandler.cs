using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Icons;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show icons": floats the gallery of every abstract icon by name with its
    /// icon (AbstractIconsVM, shown through AbstractIconsView).
    /// </summary>
    public sealed class ShowAbstractIconsCommandHandler : ICommandHandler<ShowAbstractIconsCommand, ICommandContext>
    {
        private readonly IIconGeometryLibrary _geometryLibrary;
        private readonly IIconLibrary _iconLibrary;
        private readonly IUIHandler _uiHandler;

        public ShowAbstractIconsCommandHandler(IIconGeometryLibrary geometryLibrary, IIconLibrary iconLibrary, IUIHandler uIHandler)
        {
            _geometryLibrary = geometryLibrary ?? throw new ArgumentNullException(nameof(geometryLibrary));
            _iconLibrary = iconLibrary ?? throw new ArgumentNullException(nameof(iconLibrary));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowAbstractIconsCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance, PinnableState.Unpinned,
                () => new AbstractIconsVM(_geometryLibrary, _iconLibrary), "AbstractIcons"));
        }
    }
}
