/*
 * Opens the DPI debugger in an unpinned floating window placed at the mouse position, by handing a
 * floating operation to the UI handler.
 */
using System;
using Dratanor.ManagedWin32;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The developer tab's DPI debugger: shows DpiDebuggerControl in a floating window (its
    /// refresh reads the window it floats in).
    /// </summary>
    public sealed class ShowDpiDebuggerCommandHandler : ICommandHandler<ShowDpiDebuggerCommand, ICommandContext>
    {
        private readonly IManagedWin32 _managedWin32;
        private readonly IUIHandler _uiHandler;

        public ShowDpiDebuggerCommandHandler(IManagedWin32 managedWin32, IUIHandler uIHandler)
        {
            _managedWin32 = managedWin32 ?? throw new ArgumentNullException(nameof(managedWin32));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowDpiDebuggerCommand command, ICommandContext ctx)
        {
            // The control is passed as a factory rather than an instance, so it is built only when
            // the UI handler invokes it, using the Win32 helper this handler was given.
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance, PinnableState.Unpinned,
                () => new DpiDebuggerControl(_managedWin32), "DpiDebugger"));
        }
    }
}
