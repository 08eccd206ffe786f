using System;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Operations;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show mask": each press shows the page objects' collision boxes in the
    /// next display mode, in the order CollisionBoxDisplayMode lists them (hidden, filled,
    /// bordered, hidden again), through UICollisionBoxOverlayOperation.
    /// </summary>
    public sealed class ShowCollisionBoxOverlayCommandHandler : ICommandHandler<ShowCollisionBoxOverlayCommand, ICommandContext>
    {
        private readonly IUIHandler _uiHandler;
        private CollisionBoxDisplayMode _mode = CollisionBoxDisplayMode.Disabled;

        public ShowCollisionBoxOverlayCommandHandler(IUIHandler uIHandler)
        {
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowCollisionBoxOverlayCommand command, ICommandContext ctx)
        {
            _mode = _mode == CollisionBoxDisplayMode.Border ? CollisionBoxDisplayMode.Disabled : _mode + 1;
            _uiHandler.Execute(new UICollisionBoxOverlayOperation(_mode));
        }
    }
}
